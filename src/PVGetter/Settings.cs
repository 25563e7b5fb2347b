/*
 * Holds an interval and a shop count that both start at zero, and checks that both are set.
 */
namespace PVGetter
{
    public class Settings
    {
        public int Interval { get; set; }

        public int ShopNum { get; set; }

        public Settings()
        {
            this.Interval = 0;
            this.ShopNum = 0;
        }

        public bool SettingOK()
        {
            bool returnValue = true;
            // Negative values still pass; only zero fails.
            if (this.Interval == 0 || this.ShopNum == 0)
            {
                returnValue = false;
            }
            return returnValue;
        }
    }
}
