#pragma once
#include <cstdint>
// One evaluation stack shared by all methods: a method's arguments are its top entries.
extern int32_t s[];
extern int sp;
#define METHOD(args, locals, results) int32_t* arg = s + sp - args; int32_t loc[locals + 1] = {}; const int res = results
#define Nop(x)
#define Pop(x) sp--
#define Ldarg(i) s[sp++] = arg[i]
#define Starg(i) arg[i] = s[--sp]
#define Ldloc(i) s[sp++] = loc[i]
#define Stloc(i) loc[i] = s[--sp]
#define Ldc_I4(v) s[sp++] = v
#define Call(f) f()
// The result replaces the arguments.
#define Ret(x) if (res) arg[0] = s[sp - 1]; sp = arg - s + res; return
#define Br(t) goto t
#define Brtrue(t) if (s[--sp]) goto t
#define Brfalse(t) if (!s[--sp]) goto t
#define BINARY(op) sp--; s[sp - 1] = s[sp - 1] op s[sp]
#define Add(x) BINARY(+)
#define Sub(x) BINARY(-)
#define Mul(x) BINARY(*)
#define Div(x) BINARY(/)
#define Rem(x) BINARY(%)
#define Ceq(x) BINARY(==)
#define Cgt(x) BINARY(>)
#define Clt(x) BINARY(<)
#define BRANCH(op, t) sp -= 2; if (s[sp] op s[sp + 1]) goto t
#define Beq(t) BRANCH(==, t)
#define Bne_Un(t) BRANCH(!=, t)
#define Bge(t) BRANCH(>=, t)
#define Bgt(t) BRANCH(>, t)
#define Ble(t) BRANCH(<=, t)
#define Blt(t) BRANCH(<, t)
