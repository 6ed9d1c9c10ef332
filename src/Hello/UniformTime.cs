using System.Diagnostics;




namespace Hello
{
    /**
     * Deviates from ordinary Time.Time by not being tie to low framerates.
     */
    public static class UniformTime
    {
        static long start;
        static float secondsPerTick;

        static UniformTime()
        {
            Reset();
        }

        public static float Time()
        {
            // Elapsed ticks since the last Reset, turned into seconds by multiplying by the
            // reciprocal of the tick frequency.
            long cur = Stopwatch.GetTimestamp() - start;
            return cur * secondsPerTick;
        } //Time()



        public static void Reset()
        {
            start = Stopwatch.GetTimestamp();
            // Precomputed reciprocal of the tick rate; float precision drops as elapsed time
            // grows.
            secondsPerTick = 1 / (float)Stopwatch.Frequency;
        } //Reset()
    } //class 
} //ns
