/*
 * Reads the shop and customer lists from the backend, prints each shop that passes
 * Check.IsValidId, and picks one target shop by login ID. For that shop it runs a login check,
 * then fetches the remaining count and posts a dated topic through TopicsBaitaiAction. Finally it
 * drains Log.LogQueue to the console, so library log entries are shown whether or not the post
 * succeeded.
 */
using System;
using System.Collections.Generic;
using ValriTia;

namespace LibraryExample
{
    /// <summary>
    /// ライブラリの使用例
    /// </summary>
    /// <remarks>
    /// 店舗一覧をバックエンドから読み、1店舗について媒体のログインチェック・残回数取得・トピックス投稿を行う。
    /// 接続先は App.config の ApiUrlRoot / MediaSiteUrlRoot。
    /// </remarks>
    public static class Program
    {
        /// <summary>
        /// エントリポイント
        /// </summary>
        /// <param name="args">[0] 対象店舗のログインID(省略時は最初の有効な店舗)</param>
        /// <returns>0 : 投稿成功 / 1 : 失敗</returns>
        public static int Main(string[] args)
        {
            //-- 店舗一覧(PVGetterと同じく、有効な取材者IDの店舗のみ)
            List<ShopMasterEntity> shopList = PhpAccess.FindShopMaster();
            // Every shop is matched against this whole list, so its cost grows with shops ×
            // customers.
            List<CustomerMasterEntity> customerList = PhpAccess.FindCustomerMaster();
            ShopMasterEntity target = null;
            foreach (ShopMasterEntity shop in shopList)
            {
                // Stays empty when no customer shares the shop's BelmeniaID; Check.IsValidId then
                // decides on an empty password.
                string pass = "";
                foreach (CustomerMasterEntity customer in customerList)
                {
                    if (customer.BelmeniaID == shop.BelmeniaID)
                    {
                        // There is no break, so if several customers share the ID, the last one's
                        // password is used.
                        pass = customer.BelmeniaPassword;
                    }
                }
                // A shop that fails this check is neither listed nor eligible as the target.
                if (!Check.IsValidId(shop.BelmeniaID, pass))
                {
                    continue;
                }
                // Printed for every valid shop, even after the target is already chosen, so the
                // full list is always shown.
                Console.WriteLine(shop.ShopID + "\t" + shop.ShopName + "\t" + shop.LoginID);

                //-- 対象店舗: 引数のログインID、なければ媒体のログインID・パスワードを持つ最初の店舗
                if (target == null && !string.IsNullOrEmpty(shop.LoginID) && !string.IsNullOrEmpty(shop.LoginPassword)
                    && (args.Length == 0 || shop.LoginID == args[0]))
                {
                    // The `target == null` guard keeps the first match. With no argument, that is
                    // the first valid shop that has both a login ID and a password.
                    target = shop;
                }
            }
            // Reached when no shop qualified, or when args[0] matched no valid shop with
            // credentials.
            if (target == null)
            {
                Console.WriteLine("対象店舗なし");
                return 1;
            }
            Console.WriteLine("対象店舗: " + target.ShopName);

            //-- ログインチェック("0" : 成功)。このログインのセッションはLogoutで閉じる
            TopicsBaitaiAction baitai = new TopicsBaitaiAction(target.LoginID, target.LoginPassword, target.ShopName);
            // Only the string "0" is treated as success below. Any other value is printed as is
            // and skips both the count and the post.
            string loginCheck = baitai.LoginCheck();
            Console.WriteLine("ログインチェック: " + loginCheck);
            // Stays false on a failed login check, so Main returns 1 in that case.
            bool isSuccess = false;
            if (loginCheck == "0")
            {
                baitai.Logout();

                //-- 残回数取得と投稿は、それぞれ自分でログイン・ログアウトする
                Console.WriteLine("残回数: " + baitai.GetLeftCount());

                // Only ShopID and TopicsContent are set here. The time stamp makes each run's text
                // different, for example "本日のおすすめ(03/15 14:30更新)".
                TopicsEntity topics = new TopicsEntity();
                topics.ShopID = target.ShopID;
                topics.TopicsContent = "本日のおすすめ(" + DateTime.Now.ToString("MM/dd HH:mm") + "更新)";
                string postResult = baitai.Post(topics);
                // On failure the raw result code from Post is printed after "エラー".
                Console.WriteLine("投稿: " + topics.TopicsContent + " → " + (postResult == "0" ? "成功" : "エラー " + postResult));
                isSuccess = postResult == "0";
            }

            //-- ライブラリが記録したログ
            while (Log.LogQueue.Count > 0)
            {
                // Queue items are cast to LogData, so anything else in the queue would throw here.
                LogData logData = (LogData)Log.LogQueue.Dequeue();
                Console.WriteLine("[" + logData.Kind + "] " + logData.Title);
            }

            // The exit code reflects only the post result, not the log output.
            return isSuccess ? 0 : 1;
        }
    }
}
