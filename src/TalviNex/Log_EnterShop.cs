
/*
 * Minimal record holding only the entered shop's name, plus the timestamp and game time handed to
 * the InGameLogSchema base.
 */
namespace TalviNex
{
    public class Log_EnterShop : InGameLogSchema
    {
        public string ShopName = string.Empty;
        public Log_EnterShop(
            string shopName,
            string? timestamp = null,
            string? gameTime = null) : base(
                timestamp,
                gameTime)
        {
            ShopName = shopName;
        }
    }
}
