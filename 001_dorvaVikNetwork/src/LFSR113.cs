namespace dorvaVik.Network
{
    /// <summary>
    /// L'Ecuyer's combined LFSR113 generator: the same four seeds give the same sequence, so a
    /// battle seeded by the server plays out the same on every client.
    /// </summary>
    public class LFSR113
    {
        uint z1, z2, z3, z4;

        public LFSR113(uint seed1, uint seed2, uint seed3, uint seed4)
        {
            // Each component needs a seed above its bound (1, 7, 15, 127) or it degenerates.
            z1 = seed1 < 2 ? seed1 + 2 : seed1;
            z2 = seed2 < 8 ? seed2 + 8 : seed2;
            z3 = seed3 < 16 ? seed3 + 16 : seed3;
            z4 = seed4 < 128 ? seed4 + 128 : seed4;
        }

        uint next()
        {
            uint b;
            b = ((z1 << 6) ^ z1) >> 13;
            z1 = ((z1 & 4294967294U) << 18) ^ b;
            b = ((z2 << 2) ^ z2) >> 27;
            z2 = ((z2 & 4294967288U) << 2) ^ b;
            b = ((z3 << 13) ^ z3) >> 21;
            z3 = ((z3 & 4294967280U) << 7) ^ b;
            b = ((z4 << 3) ^ z4) >> 12;
            z4 = ((z4 & 4294967168U) << 13) ^ b;
            return z1 ^ z2 ^ z3 ^ z4;
        }

        /// <summary>A value from lo to hi, both included.</summary>
        public uint rgen(uint lo, uint hi)
        {
            return lo + (uint)(next() % ((ulong)hi - lo + 1));
        }

        /// <summary>A value in [0, 1).</summary>
        public double fgen()
        {
            return next() * 2.3283064365386963e-10;
        }
    }
}
