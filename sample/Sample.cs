/*
 * Prints the first ten Fibonacci numbers, 0 to 34, computing each by plain recursion.
 */
#:property PublishAot=false
using System;

static class Sample
{
    static int Fibonacci(int n)
    {
        return n < 2 ? n : Fibonacci(n - 1) + Fibonacci(n - 2);
    }

    static void Main()
    {
        for (int i = 0; i < 10; i++)
            Console.WriteLine(Fibonacci(i));
    }
}
