/*
 * Holds an unsigned initial value together with a level.
 */
namespace Game
{
    public class UpdateProp
    {
        public uint init_value;
        public uint level;
    }
}
