/*
 * Fetches hourly page views for one shop and stores one row per hour. It returns early when the
 * login ID or password is empty. Each fetched hour is matched against the stored rows by its
 * "HH:mm" text; a matched hour is updated and keeps its stored RegistDate, and any other hour is
 * inserted. Every exception is caught and logged, so callers never see one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace ValriTia
{
    //ページビュー
    public static class PageViewCalc
    {
        /// <summary>
        /// 指定店舗のPVのみをビタミン側に登録を行います
        /// </summary>
        /// <param name="prmShopId"></param>
        /// <param name="prmLoginId"></param>
        /// <param name="prmLoginPass"></param>
        /// <param name="prmName"></param>
        public static void GetPV(long prmShopId, string prmLoginId, string prmLoginPass, string prmName)
        {
            try
            {
                //ページビュー取得　※ヘルスケアのみ）
                if ((String.IsNullOrEmpty(prmLoginId) || (String.IsNullOrEmpty(prmLoginPass))))
                {
                    //ヘルスケアではない
                    return;
                }

                //EJ記事配信媒体掲載管理へアドレスへページビューを取得します
                TopicsBaitaiAction act = new TopicsBaitaiAction(prmLoginId, prmLoginPass, prmName);
                Dictionary<DateTime, int> pvPair = act.GetTimePV();
                // When the fetch returns nothing, 24 zero-count entries for 00:00 through 23:00
                // are stored, so every hour still gets a row.
                if (pvPair.Count == 0)
                {
                    for (int i = 0; i < 24; i++)
                    {
                        DateTime conv = CommonDefine.NullDate;
                        // Parsing "07:00" gives today's date at 07:00; later steps only use the
                        // time part.
                        if (!DateTime.TryParse(i.ToString("00") + ":00", out conv))
                        {
                            Log.Output(Log.LogKindError, "PV時刻変換エラー", "", false);
                        }
                        pvPair.Add(conv, 0);
                    }
                }

                //取得したページビュー情報をフォーマットに合わせデータベースに保存
                List<PageViewEntity> dbInfo = PhpAccess.SelectPageView(prmShopId);
                bool Updated = false;

                foreach (KeyValuePair<DateTime, int> pvInfo in pvPair)
                {
                    Updated = false;
                    // This is today's date at midnight, rebuilt from its short date text. New rows
                    // use it for both dates.
                    DateTime now = System.DateTime.Parse(DateTime.Now.ToShortDateString());
                    PageViewEntity entity = new PageViewEntity();
                    entity.ShopID = prmShopId;
                    entity.PvTime = pvInfo.Key.ToString("HH:mm", DateTimeFormatInfo.InvariantInfo);
                    entity.PvTimeCount = pvInfo.Value;
                    entity.RegistDate = now;
                    entity.UpdateDate = now;

                    foreach (PageViewEntity tempData in dbInfo)
                    {
                        // The comparison uses the formatted "HH:mm" text, so the date part of the
                        // key is ignored. Each hour scans the whole stored list.
                        if (tempData.PvTime == pvInfo.Key.ToString("HH:mm", DateTimeFormatInfo.InvariantInfo))
                        {
                            Updated = true;
                            // Keeps the original registration date; only UpdateDate moves to
                            // today.
                            entity.RegistDate = tempData.RegistDate;
                            break;
                        }
                    }

                    if (Updated)
                    {
                        PhpAccess.UpdatePageView(entity);
                    }
                    else
                    {
                        PhpAccess.InsertPageView(entity);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Output(Log.LogKindError, "PV取得時にエラー発生", ex.ToString(), false);
            }
        }
    }
}
