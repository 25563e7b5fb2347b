/*
 * Decides whether an account should be used, based on markers in its password and the pattern of
 * its ID, and compares Japanese texts that may be written in different scripts or widths.
 * IsValidId repeats the password tests of IsFreezeOrDelete and adds IsDairitenId, so an ID passes
 * only if its password is non-empty, starts with neither "!" nor "@", and the ID is not a dairiten
 * ID. Every text method first strips half-width and full-width spaces. IsMatch and MatchString
 * then test containment under each StrConv conversion on its own, while IsPerfectMatch tests
 * equality after ConvertToCompareStr chains all of them. IsMailAddress relies on the MailAddress
 * parser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.VisualBasic;

namespace ValriTia
{
    /// <summary>
    /// Holds only static helpers with no shared state, so the methods can be called in any order.
    /// </summary>
    public class Check
    {
        /// <summary>
        /// 取材者IDか判定を行います
        /// </summary>
        /// <param name="prmId"></param>
        /// <param name="prmPass"></param>
        /// <returns></returns>
        public static bool IsValidId(string prmId, string prmPass)
        {
            // The flag starts true and each failed rule below only clears it, so any single rule
            // is enough to reject. A null prmPass passes the == test and then throws
            // NullReferenceException at StartsWith.
            bool isValid = true;

            //パスワードが空の場合は取得しない（削除アカウント）
            if (prmPass == "")
            {
                isValid = false;
            }

            //パスワード先頭が！ or @の場合は取得しない（！・・・凍結アカウント、@・・・削除アカウント）
            if (prmPass.StartsWith("!"))
            {
                isValid = false;
            }
            if (prmPass.StartsWith("@"))
            {
                isValid = false;
            }

            //代理店IDの場合は取得しない
            if (IsDairitenId(prmId))
            {
                // IsDairitenId also returns true for every ID that lacks "BID", so such IDs end up
                // rejected here as well.
                isValid = false;
            }

            return isValid;
        }

        /// <summary>
        /// 凍結・削除済みアカウントかどうか判定を行います
        /// </summary>
        /// <param name="prmPass"></param>
        /// <returns></returns>
        public static bool IsFreezeOrDelete(string prmPass) 
        {
            // Runs the same three password tests as IsValidId with the sense reversed: "" and
            // "!abc" give true, while "abc" gives false.
            bool isBlock = false; //凍結・削除済みアカウントかどうか

            //パスワードが空の場合は凍結済みもしくは削除済み
            if (prmPass == "")
            {
                isBlock = true;
            }

            //パスワード先頭が！ or @の場合は凍結済みもしくは削除済み
            if (prmPass.StartsWith("!"))
            {
                isBlock = true;
            }
            if (prmPass.StartsWith("@"))
            {
                isBlock = true;
            }

            return isBlock;
        }

        /// <summary>
        /// 代理店IDか判定を行います
        /// </summary>
        /// <param name="prmId"></param>
        /// <returns></returns>
        public static bool IsDairitenId(string prmId)
        {
            bool isDairitenId = false;

            // The list is only consulted when the ID contains "BID".
            List<string> dairitenIdList = CommonDefine.DairitenIdList;
            // String.Contains is ordinal and case-sensitive, so "bid123" counts as lacking "BID"
            // and is reported as a dairiten ID. A null prmId throws here.
            if (!prmId.Contains("BID"))
            {
                isDairitenId = true;
            }
            else
            {
                if (dairitenIdList.Contains(prmId))
                {
                    isDairitenId = true;
                }
            }

            return isDairitenId;
        }

        /// <summary>
        /// 異表記のテキストが一致判定を行います。
        /// </summary>
        /// <param name="prmTextA"></param>
        /// <param name="prmTextB"></param>
        /// <returns>True・・・一致、False・・・不一致</returns>
        public static bool IsMatch(string prmTextA, string prmTextB)
        {
            bool isMatch = false;

            // Replace removes spaces anywhere in the text, not only at the ends; Trim then drops
            // any other edge whitespace, such as tabs.
            prmTextA = prmTextA.Replace(" ", "").Replace("　", "").Trim();
            prmTextB = prmTextB.Replace(" ", "").Replace("　", "").Trim();

            // If either side is blank after stripping, the result is no match, so "" against ""
            // returns false.
            if (prmTextA != "" && prmTextB != "")
            {
                // Each test asks whether B occurs inside A, not whether they are equal. It tries
                // the raw text first, then each conversion applied to both sides on its own; the
                // conversions are never combined here, unlike in ConvertToCompareStr.
                if (prmTextA.IndexOf(prmTextB) >= 0 ||
                    Strings.StrConv(prmTextA, VbStrConv.Katakana).IndexOf(Strings.StrConv(prmTextB, VbStrConv.Katakana)) >= 0 ||
                    Strings.StrConv(prmTextA, VbStrConv.Narrow).IndexOf(Strings.StrConv(prmTextB, VbStrConv.Narrow)) >= 0 ||
                    Strings.StrConv(prmTextA, VbStrConv.Lowercase).IndexOf(Strings.StrConv(prmTextB, VbStrConv.Lowercase)) >= 0)
                {
                    isMatch = true;
                }
            }

            return isMatch;
        }

        /// <summary>
        /// 異表記のテキストが完全一致判定を行います。
        /// </summary>
        /// <param name="prmTextA"></param>
        /// <param name="prmTextB"></param>
        /// <returns>True・・・一致、False・・・不一致</returns>
        public static bool IsPerfectMatch(string prmTextA, string prmTextB)
        {
            //どっちもnullだったら一致とか（開業年月日とか）
            if (prmTextA == null && prmTextB == null)
            {
                // Because null is handled above, ConvertToCompareStr only ever receives non-null
                // text.
                return true;
            }
            else if((prmTextA == null && prmTextB != null) || (prmTextA != null && prmTextB == null))
            {
                //どっちかだけnull
                return false;
            }
            else
            {
                // Both sides get the same normalization, so "ａｂｃ" and "ABC" are equal: Narrow
                // gives "abc" and "ABC", and Lowercase makes both "abc". Unlike IsMatch, two blank
                // texts also count as equal here.
                string strComparebleTextA = ConvertToCompareStr(prmTextA);
                string strComparebleTextB = ConvertToCompareStr(prmTextB);

                if (strComparebleTextA == strComparebleTextB)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

        }

        /// <summary>
        /// 比較用の文字列に変換します。
        /// </summary>
        /// <param name="prmText"></param>
        /// <returns></returns>
        public static string ConvertToCompareStr(string prmText)
        {
            // Applies each conversion to the previous result. Katakana runs first so hiragana
            // becomes full-width katakana, which Narrow can then make half-width: "が" becomes "ガ"
            // and then "ｶﾞ". A null prmText throws at Replace.
            string conveted = prmText;
            conveted = conveted.Replace(" ", "").Replace("　", "").Trim();
            conveted = Strings.StrConv(conveted, VbStrConv.Katakana);
            conveted = Strings.StrConv(conveted, VbStrConv.Narrow);
            conveted = Strings.StrConv(conveted, VbStrConv.Lowercase);

            return conveted;
        }

        /// <summary>
        /// 2つの異表記テキストが一致判定を行います、一致する文字列と一致したレベルを返します。
        ///    レベル1・・・完全一致
        ///    レベル2・・・入力Bが後方一致
        ///    レベル3・・・部分一致
        /// </summary>
        /// <param name="prmTextA"></param>
        /// <param name="prmTextB"></param>
        /// <param name="outMatchKind"></param>
        /// <returns></returns>
        public static string MatchString(string prmTextA, string prmTextB, out CommonDefine.MatchKind outMatchKind)
        {
            string ret = "";
            // The result stays NoMatch whenever ret ends up empty, which includes the case where
            // either input is blank after stripping.
            outMatchKind = CommonDefine.MatchKind.NoMatch;

            // prmTextA is reassigned to its space-free form, so ret, matchPos and the length
            // checks below all refer to the stripped text, not to the caller's string.
            prmTextA = prmTextA.Replace(" ", "").Replace("　", "").Trim();
            prmTextB = prmTextB.Replace(" ", "").Replace("　", "").Trim();
            int pos = 0;
            int matchPos = 0;
            if (prmTextA != "" && prmTextB != "")
            {
                // Each later conversion that matches overwrites matchPos and ret. The substring is
                // taken from the original A at the converted position; Narrow alone can change the
                // length, so its position and length are counted back in characters of A.
                pos = prmTextA.IndexOf(prmTextB);
                if (pos >= 0)
                {
                    matchPos = pos;
                    // In the raw comparison, positions in A and in B line up, so the slice has
                    // exactly B's length.
                    ret = prmTextA.Substring(pos, prmTextB.Length);
                }

                pos = Strings.StrConv(prmTextA, VbStrConv.Katakana).IndexOf(Strings.StrConv(prmTextB, VbStrConv.Katakana));
                if (pos >= 0)
                {
                    matchPos = pos;
                    ret = prmTextA.Substring(pos, prmTextB.Length);
                }

                pos = Strings.StrConv(prmTextA, VbStrConv.Narrow).IndexOf(Strings.StrConv(prmTextB, VbStrConv.Narrow));
                if (pos >= 0)
                {
                    // A full-width voiced kana such as "ガ" becomes two characters, "ｶﾞ".
                    int matchEnd = pos + Strings.StrConv(prmTextB, VbStrConv.Narrow).Length;
                    // Maps the narrow position back to a character index in A by growing a prefix
                    // until its narrow form reaches pos. For A "アガ" and B "ガ", narrow A is "ｱｶﾞ"
                    // with pos 1 and matchEnd 3. matchPos stops at 1, endPos stops at 2, and ret
                    // is "ガ".
                    matchPos = 0;
                    while (Strings.StrConv(prmTextA.Substring(0, matchPos), VbStrConv.Narrow).Length < pos)
                    {
                        matchPos++;
                    }
                    int endPos = matchPos;
                    while (Strings.StrConv(prmTextA.Substring(0, endPos), VbStrConv.Narrow).Length < matchEnd)
                    {
                        endPos++;
                    }
                    ret = prmTextA.Substring(matchPos, endPos - matchPos);
                }

                // Lowercase runs last, so whenever it matches, its position and slice win over the
                // earlier tests.
                pos = Strings.StrConv(prmTextA, VbStrConv.Lowercase).IndexOf(Strings.StrConv(prmTextB, VbStrConv.Lowercase));
                if (pos >= 0)
                {
                    matchPos = pos;
                    ret = prmTextA.Substring(pos, prmTextB.Length);
                }
            }

            if (ret != "")
            {
                // Equal lengths mean ret covers the whole stripped A, for example when A and B are
                // both "港区".
                if (prmTextA.Length == ret.Length)
                {
                    //エンティティAと一致した文字列の文字数が一緒なら完全一致
                    outMatchKind = CommonDefine.MatchKind.PerfectMatch;
                }
                else
                {
                    // For A "東京都港区" and B "港区", matchPos is 3 and ret has length 2, so nothing
                    // follows index 5 and the match is backward.
                    if (prmTextA.Substring(matchPos + ret.Length).Length == 0)
                    {
                        //エンティティBの文字が最後に付く場合はマッチした文字列で抜いた残りが0ならば後方一致
                        outMatchKind = CommonDefine.MatchKind.BackwardMatch;
                    }
                    else
                    {
                        // For example, B "京都" found at index 1 of "東京都港区" leaves "港区" after it, so
                        // the match is partial.
                        outMatchKind = CommonDefine.MatchKind.PartialMatch;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// メールアドレスかどうかを判定します
        /// </summary>
        /// <param name="prmInput">判定対象メールアドレス文字列</param>
        /// <returns>True:メールアドレスである、False:メールアドレスでない</returns>
        public static bool IsMailAddress(string prmInput)
        {
            // The parse itself is the test. The constructor throws for null, empty or malformed
            // input, and the bare catch turns any of these into false. The object that is created
            // is not used.
            bool ret = true;

            try
            {
                System.Net.Mail.MailAddress tMail = new System.Net.Mail.MailAddress(prmInput);
            }
            catch
            {
                ret = false;
            }

            return ret;
        }

    }
}
