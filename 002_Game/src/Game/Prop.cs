/*
 * Holds an integer base and a percentage multiplier, packed into a uint with 20 low bits of base
 * and 12 high bits of multiplier. Converting to int or float yields the scaled value base *
 * multiplier / 100.
 */
namespace Game
{
    public class Prop
    {
        private int _b;
        private int _m;

        public Prop(int b, int m)
        {
            _b = b;
            _m = m;
        }

        public Prop(uint n)
        {
            // The low 20 bits are the base and the next 12 the multiplier; the uint conversion
            // packs them back the same way.
            _b = (int)(n & 0xFFFFF);
            _m = (int)((n >> 20) & 0xFFF);
        }

        public override string ToString()
        {
            return ((int)this).ToString();
        }

        public static implicit operator Prop(uint n)
        {
            Prop prop = new Prop(n);
            return prop;
        }

        /// <summary>
        /// A plain int becomes an unscaled Prop with multiplier 100.
        /// </summary>
        public static implicit operator Prop(int b)
        {
            Prop prop = new Prop(b, 100);
            return prop;
        }

        public static implicit operator uint(Prop p)
        {
            return (uint)((p._m << 20) | p._b);
        }

        public static implicit operator int(Prop p)
        {
            // Integer division truncates: base 7 with multiplier 150 gives 1050 / 100 = 10.
            return p._b * p._m / 100;
        }

        public static implicit operator float(Prop p)
        {
            // The division happens in integers before the conversion, so the float never has a
            // fraction.
            return p._b * p._m / 100;
        }

        public static Prop operator*(Prop p, int v)
        {
            // Both operators copy the base and multiplier, so the operand is left unchanged.
            Prop rp = new Prop(p._b, p._m);
            // v adds percentage points to the multiplier: multiplier 100 times 20 becomes 120, so
            // base 50 then yields 60.
            rp._m += v;

            return rp;
        }

        public static Prop operator+ (Prop p, int v)
        {
            Prop rp = new Prop(p._b, p._m);
            rp._b += v;

            return rp;
        }
    }
}
