// Stand-in for the Umeng game analytics (GA) SDK: each call is logged with Debug.Log and nothing is sent.
namespace Umeng
{
    /// <summary>
    /// Each call is logged through the inherited Log with its arguments. Bonus prints the
    /// BonusSource member's name, so values 2 to 8 print as Source2 to Source8.
    /// </summary>
    public class GA : Analytics
    {
        /// <summary>
        /// Where a bonus of virtual currency came from.
        /// </summary>
        public enum BonusSource
        {
            玩家赠送 = 1,
            Source2 = 2,
            Source3 = 3,
            Source4 = 4,
            Source5 = 5,
            Source6 = 6,
            Source7 = 7,
            Source8 = 8,
        }

        public static void Pay(double cash, int source, double coin)
        {
            Log("GA.Pay(" + cash + ", " + source + ", " + coin + ")");
        }

        public static void Buy(string item, int amount, double price)
        {
            Log("GA.Buy(" + item + ", " + amount + ", " + price + ")");
        }

        public static void Use(string item, int amount, double price)
        {
            Log("GA.Use(" + item + ", " + amount + ", " + price + ")");
        }

        public static void Bonus(double coin, BonusSource source)
        {
            Log("GA.Bonus(" + coin + ", " + source + ")");
        }

        public static void StartLevel(string level)
        {
            Log("GA.StartLevel(" + level + ")");
        }

        public static void FinishLevel(string level)
        {
            Log("GA.FinishLevel(" + level + ")");
        }

        public static void FailLevel(string level)
        {
            Log("GA.FailLevel(" + level + ")");
        }

        public static void SetUserLevel(int level)
        {
            Log("GA.SetUserLevel(" + level + ")");
        }

        public static void ProfileSignIn(string userId)
        {
            Log("GA.ProfileSignIn(" + userId + ")");
        }

        public static void ProfileSignOff()
        {
            Log("GA.ProfileSignOff()");
        }
    }
}
