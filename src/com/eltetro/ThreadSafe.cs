/*
 * Gives each thread its own Random, created on first use and seeded from tick count and thread id.
 */
using System;
using System.Threading;

namespace com.eltetro
{
    public static class ThreadSafe
    {
        [ThreadStatic]
        static Random _Random;
 
        public static Random Random
        {
            get { return _Random ?? (_Random = new Random(Environment.TickCount * 31 + Thread.CurrentThread.ManagedThreadId)); }
        }
    }
}
