/*
 * Checks Check's ID filter and its text matching, and CryptString's round trip, by asserting the
 * results for chosen inputs. The first test adds an agency ID to the shared
 * CommonDefine.DairitenIdList and takes it out again in finally, so other tests see the list
 * unchanged.
 */
using ValriTia;
using Xunit;

namespace ValriTia.Tests
{
    public class CheckTests
    {
        [Fact]
        public void IsValidId_LeavesOutAgencyFrozenDeletedAndForeignIds()
        {
            // BID900 has the same form as the valid BID001, so only its place on the agency list
            // can make the last IsValidId call false.
            CommonDefine.DairitenIdList.Add("BID900");
            try
            {
                Assert.True(Check.IsValidId("BID001", "secret"));
                // An empty password, a password starting with ! or @, an ID without the BID
                // prefix, or an agency ID each gives false.
                Assert.False(Check.IsValidId("BID001", ""));
                Assert.False(Check.IsValidId("BID001", "!frozen"));
                Assert.False(Check.IsValidId("BID001", "@deleted"));
                Assert.False(Check.IsValidId("XYZ001", "secret"));
                Assert.False(Check.IsValidId("BID900", "secret"));
                Assert.True(Check.IsFreezeOrDelete("@x"));
                Assert.False(Check.IsFreezeOrDelete("x"));
            }
            finally
            {
                CommonDefine.DairitenIdList.Remove("BID900");
            }
        }

        [Fact]
        public void MatchString_TellsPerfectBackwardPartialAndNoMatch()
        {
            CommonDefine.MatchKind kind;
            // When the two differ only in spaces and case the match is perfect, and the text
            // returned is ABC, with the spaces gone.
            Assert.Equal("ABC", Check.MatchString("A B C", "abc", out kind));
            Assert.Equal(CommonDefine.MatchKind.PerfectMatch, kind);
            // A key found at the end of the text is a backward match and one found elsewhere is a
            // partial match. No match gives an empty string.
            Assert.Equal("店", Check.MatchString("新宿店", "店", out kind));
            Assert.Equal(CommonDefine.MatchKind.BackwardMatch, kind);
            Assert.Equal("宿", Check.MatchString("新宿店", "宿", out kind));
            Assert.Equal(CommonDefine.MatchKind.PartialMatch, kind);
            Assert.Equal("", Check.MatchString("新宿店", "渋谷", out kind));
            Assert.Equal(CommonDefine.MatchKind.NoMatch, kind);
        }

        [Fact]
        public void MatchString_GivesTheOriginalCharactersWhenTheWidthConversionChangesTheLength()
        {
            CommonDefine.MatchKind kind;
            // Half-width ｶﾞｽ is three characters and full-width ガス is two. The returned text is
            // still in the first argument's own characters: ガス in the first call, ｶﾞｽ in the
            // second.
            Assert.Equal("ガス", Check.MatchString("東京ガス", "ｶﾞｽ", out kind));
            Assert.Equal(CommonDefine.MatchKind.BackwardMatch, kind);
            Assert.Equal("ｶﾞｽ", Check.MatchString("ｶﾞｽ", "ガス", out kind));
            Assert.Equal(CommonDefine.MatchKind.PerfectMatch, kind);
        }

        [Fact]
        public void IsMatch_And_IsPerfectMatch_IgnoreWidthCaseAndSpaces()
        {
            Assert.True(Check.IsMatch("ＡＢＣ 食堂", "ABC"));
            // As asserted here, IsMatch ignores width and spaces but not case, while
            // IsPerfectMatch also ignores case. An empty or null key gives false in both.
            Assert.False(Check.IsMatch("ＡＢＣ 食堂", "abc"));
            Assert.False(Check.IsMatch("ABC", ""));
            Assert.True(Check.IsPerfectMatch("Ａ Ｂ", "ab"));
            Assert.False(Check.IsPerfectMatch("ab", null));
            Assert.True(Check.IsMailAddress("a@example.com"));
            Assert.False(Check.IsMailAddress("not a mail"));
        }

        [Fact]
        public void CryptString_RoundTrips()
        {
            string text = "[{\"json\":{\"shop_id\":\"1\",\"name\":\"店舗\"}}]";
            string encrypted = CryptString.EncryptString(text);
            Assert.NotEqual(text, encrypted);
            Assert.Equal(text, CryptString.DecryptString(encrypted));
        }
    }
}
