/*
 * Checks that PageViewCalc.GetPV, given a shop ID and the shop004 login, leaves exactly one row
 * per hour for that shop. A row stored beforehand is overwritten in place, and the other hours are
 * inserted dated today.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValriTia;
using Xunit;

namespace ValriTia.Tests
{
    /// <summary>
    /// The collection round's step for one shop: the media-site stand-in's hourly page views of
    /// shop004 written to the backend stand-in.
    /// </summary>
    [Collection("Backend API")]
    public class PageViewCalcTests
    {
        [Fact]
        public void GetPV_UpdatesTheHoursAlreadyStoredAndInsertsTheOthers()
        {
            long shopId = PhpAccessTests.NewShopId();
            DateTime firstDay = new DateTime(2024, 4, 1);
            // The 12:00 row is dated 2024-04-01. An inserted row would carry today's RegistDate
            // instead, so the old date shows the row was updated rather than replaced.
            PhpAccess.InsertPageView(new PageViewEntity { ShopID = shopId, PvTime = "12:00", PvTimeCount = 999, RegistDate = firstDay, UpdateDate = firstDay });
            try
            {
                PageViewCalc.GetPV(shopId, "shop004", "pass004", "Shop 004");

                List<PageViewEntity> stored = PhpAccess.SelectPageView(shopId);
                Assert.Equal(24, stored.Count);
                // Twenty-four distinct times among 24 rows means the existing 12:00 hour was not
                // stored twice.
                Assert.Equal(24, stored.Select(p => p.PvTime).Distinct().Count());
                PageViewEntity noon = stored.Single(p => p.PvTime == "12:00");
                Assert.Equal(55, noon.PvTimeCount);
                Assert.True(noon.RegistDate < DateTime.Today, "an updated hour keeps its first RegistDate");
                Assert.Equal(3, stored.Single(p => p.PvTime == "00:00").PvTimeCount);
                Assert.Equal(DateTime.Today, stored.Single(p => p.PvTime == "00:00").RegistDate.Date);
            }
            finally
            {
                PhpAccess.DeletePageView(shopId);
            }
        }
    }
}
