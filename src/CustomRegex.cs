/*
 * Pulls pieces out of HTML text with regular expressions: form field values, textarea and select
 * contents, the selected option or checked box value, text with tags stripped after entity
 * decoding, and numbered capture groups. The form lookups first insert a CRLF before every '<' so
 * that each tag starts its own line. The attribute lookups then try a fixed series of patterns
 * without Singleline, so a match stays within one line, and the first pattern that succeeds
 * decides the result. The textarea and select lookups use Singleline so that content can span
 * lines. GetSelectedValue narrows its input with GetSelectBlock first. Caller strings enter the
 * patterns unescaped, and the lookups return "" when nothing matches.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace ValriTia
{
    /// <summary>
    /// Holds only static methods and no fields, so calls share no state, and each call compiles its
    /// patterns afresh.
    /// </summary>
    public class CustomRegex
    {
        #region リスト4.15 YahooURL取得メソッド(GetText)
        /// <summary>
        /// Yahooショッピングの商品ページのURLを取得する
        /// </summary>
        /// <param name="prmInput">入力値 HTMLの文字列</param>
        /// <param name="prmBegin1">URL取得用1つ目 取得開始位置</param>
        /// <param name="prmEnd1">URL取得用1つ目 取得終了位置</param>
        /// <param name="prmBegin2">URL取得用2つ目 取得開始位置</param>
        /// <param name="prmEnd2">URL取得用2つ目 取得終了位置</param>
        /// <param name="prmBegin3">URL取得用3つ目 取得開始位置</param>
        /// <param name="prmEnd3">URL取得用3つ目 取得終了位置</param>
        /// <param name="prmStartIndex">余分な文字を削除 開始位置</param>
        /// <param name="prmReduceLength">余分な文字を削除 削除文字数</param>
        /// <returns></returns>
        public static string GetText(string prmInput,
            string prmBegin1, string prmEnd1,
            string prmBegin2, string prmEnd2,
            string prmBegin3, string prmEnd3,
            int prmStartIndex, int prmReduceLength)
        {
            // Stays empty when the first pattern finds nothing or any later step throws, so the
            // caller gets "" rather than null.
            string result = "";
            // The begin and end strings are spliced in as regex syntax, not escaped, so characters
            // such as '.', '(' or '?' in them act as operators. Without Singleline '.' stops at a
            // line break, so each match lies on one line. The greedy (.*) then runs to the last
            // end marker on that line.
            Regex re1 = new Regex(prmBegin1 + "(.*)" + prmEnd1);
            Regex re2 = new Regex(prmBegin2 + "(.*)" + prmEnd2);
            Regex re3 = new Regex(prmBegin3 + "(.*)" + prmEnd3);
            // An invalid pattern in the constructors above throws to the caller, because it
            // happens before the try. The scan itself runs when Count is read inside the try.
            MatchCollection mc = re1.Matches(prmInput);

            try
            {
                // Only the first match of each stage is used, and any later matches are ignored.
                if (mc.Count != 0)
                {
                    // Narrowing happens in three stages, and each pattern searches only the text
                    // matched by the stage before it. If stage two or three finds nothing, mc[0]
                    // throws, the catch swallows it and "" is returned.
                    mc = re2.Matches(mc[0].Value);
                    mc = re3.Matches(mc[0].Value);
                    // Keeps Length - prmReduceLength characters starting at prmStartIndex. This
                    // drops prmStartIndex characters from the front and prmReduceLength -
                    // prmStartIndex from the end. For "abcdef" with 1 and 2 it is Substring(1, 4)
                    // = "bcde". When prmReduceLength is smaller than prmStartIndex or larger than
                    // the length, Substring throws and the result stays "".
                    result = mc[0].Value.Substring(prmStartIndex, mc[0].Value.Length - prmReduceLength);
                }
            }
            catch { }

            return result;
        }
        #endregion

        #region 4.1.14 input要素、selected要素、checked要素から特定のプロパティを取得する

        /// <summary>
        /// Tries ten attribute layouts in turn and returns group 2 from the first one that matches
        /// anywhere in the input. A layout earlier in the list therefore wins even if a later
        /// layout appears earlier in the page. For &lt;input name="q" value="abc"&gt; and field q,
        /// the first pattern gives "abc".
        /// </summary>
        public static string GetText(string prmInput, string prmNameField)
        {

            string resultString = "";

            // With a CRLF before every '<', each tag and the text after it up to the next '<' form
            // one line. None of the patterns below uses Singleline, so '.' cannot pass the line
            // break and name and value must be found within that one line.
            prmInput = prmInput.Replace("<", "\r\n<");

            // Double-quoted name followed by a double-quoted value. The field name is inserted
            // unescaped and IgnoreCase applies to it too, so "Q" also finds name="q". Group 1
            // absorbs the attributes in between, and the lazy group 2 stops at the first closing
            // quote.
            Regex reg = new Regex("name=\"" + prmNameField + "\"(?<1>.*?)value=\"(?<2>.*?)\"", RegexOptions.IgnoreCase);
            Match m = reg.Match(prmInput);
            if (m.Success == true)
            {
                return resultString = m.Groups[2].Value;
            }
            else
            {
                // Same quoting, with value written before name in the tag.
                reg = new Regex("value=\"(?<2>.*?)\"(?<1>.*?)name=\"" + prmNameField + "\"", RegexOptions.IgnoreCase);
                m = reg.Match(prmInput);
                if (m.Success == true)
                {
                    return resultString = m.Groups[2].Value;
                }
                else
                {
                    // Single-quoted forms, first name-then-value and then value-then-name.
                    reg = new Regex("name='" + prmNameField + "'(?<1>.*?)value='(?<2>.*?)'", RegexOptions.IgnoreCase);
                    m = reg.Match(prmInput);
                    if (m.Success == true)
                    {
                        return resultString = m.Groups[2].Value;
                    }
                    else
                    {
                        reg = new Regex("value='(?<2>.*?)'(?<1>.*?)name='" + prmNameField + "'", RegexOptions.IgnoreCase);
                        m = reg.Match(prmInput);
                        if (m.Success == true)
                        {
                            return resultString = m.Groups[2].Value;
                        }
                        else
                        {
                            // An unquoted name must be followed by a space here, while the value
                            // is still double-quoted.
                            reg = new Regex("name=" + prmNameField + " (?<1>.*?)value=\"(?<2>.*?)\"", RegexOptions.IgnoreCase);
                            m = reg.Match(prmInput);
                            if (m.Success == true)
                            {
                                return resultString = m.Groups[2].Value;
                            }
                            else
                            {
                                // Unquoted value: group 2 runs from value= up to the first
                                // following space on the same line.
                                reg = new Regex("name=\"" + prmNameField + "\"(?<1>.*?)value=(?<2>.*?) ", RegexOptions.IgnoreCase);
                                m = reg.Match(prmInput);
                                if (m.Success == true)
                                {
                                    return resultString = m.Groups[2].Value;
                                }
                                else
                                {
                                    // Single-quoted name followed by a space, with a double-quoted
                                    // value.
                                    reg = new Regex("name='" + prmNameField + "' (?<1>.*?)value=\"(?<2>.*?)\"", RegexOptions.IgnoreCase);
                                    m = reg.Match(prmInput);
                                    if (m.Success == true)
                                    {
                                        return resultString = m.Groups[2].Value;
                                    }
                                    else
                                    {
                                        // Allows exactly one space on each side of both equals
                                        // signs, no more and no fewer.
                                        reg = new Regex("name = \"" + prmNameField + "\" (?<1>.*?)value = \"(?<2>.*?)\"", RegexOptions.IgnoreCase);
                                        m = reg.Match(prmInput);
                                        if (m.Success == true)
                                        {
                                            return resultString = m.Groups[2].Value;
                                        }
                                        else
                                        {
                                            // Both name and value unquoted, and each must be
                                            // followed by a space.
                                            reg = new Regex("name=" + prmNameField + " (?<1>.*?)value=(?<2>.*?) ", RegexOptions.IgnoreCase);
                                            m = reg.Match(prmInput);
                                            if (m.Success == true)
                                            {
                                                return resultString = m.Groups[2].Value;
                                            }
                                            else
                                            {
                                                // Unquoted value before an unquoted name, with a
                                                // space required after the name as well.
                                                reg = new Regex("value=(?<2>.*?) (?<1>.*?)name=" + prmNameField + " ", RegexOptions.IgnoreCase);
                                                m = reg.Match(prmInput);
                                                if (m.Success == true)
                                                {
                                                    return resultString = m.Groups[2].Value;
                                                }
                                                else
                                                {
                                                    // Reached only after all ten layouts fail, with
                                                    // resultString still "".
                                                    return resultString;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// テキストエリアの内容を取得する
        /// </summary>
        /// <param name="prmInput">入力文字列 HTMLソースコードなど</param>
        /// <param name="prmBegin1">1つめの取得開始位置</param>
        /// <param name="prmEnd1">1つめの取得終了位置</param>
        /// <param name="prmBegin2">2つめの取得開始位置</param>
        /// <param name="prmEnd2">2つめの取得終了位置</param>
        /// <param name="prmBegin3">3つめの取得開始位置</param>
        /// <param name="prmEnd3">3つめの取得終了位置</param>
        /// <param name="prmStartIndex">余分な文字列の開始位置</param>
        /// <param name="prmReduceLength">余分な文字列の削除文字数</param>
        /// <returns>prmInputの3つ目の取得開始位置から3つ目の取得終了位置までに記された文字列</returns>
        public static string GetTextArea(string prmInput,
            string prmBegin1, string prmEnd1,
            string prmBegin2, string prmEnd2,
            string prmBegin3, string prmEnd3,
            int prmStartIndex, int prmReduceLength)
        {
            string result = "";
            // Singleline lets '.' match line breaks, so unlike GetText each stage can span lines.
            // The greedy (.*) then reaches the last end marker anywhere in the text being
            // searched. Otherwise the three stages, the catch and the trimming behave as in
            // GetText.
            Regex re1 = new Regex(prmBegin1 + "(.*)" + prmEnd1, RegexOptions.Singleline);
            Regex re2 = new Regex(prmBegin2 + "(.*)" + prmEnd2, RegexOptions.Singleline);
            Regex re3 = new Regex(prmBegin3 + "(.*)" + prmEnd3, RegexOptions.Singleline);
            MatchCollection mc = re1.Matches(prmInput);

            try
            {
                if (mc.Count != 0)
                {
                    // A failed second or third stage makes mc[0] throw, and the exception is
                    // swallowed so that "" is returned.
                    mc = re2.Matches(mc[0].Value);
                    mc = re3.Matches(mc[0].Value);
                    // Example: for a stage-three match "<x>text</x>" of length 11, start 3 and
                    // reduce 7 give Substring(3, 4) = "text".
                    result = mc[0].Value.Substring(prmStartIndex, mc[0].Value.Length - prmReduceLength);
                }
            }
            catch { }
            return result;
        }


        /// <summary>
        /// テキストエリアの内容を取得する
        /// </summary>
        /// <param name="prmInput">HTMLコード</param>
        /// <param name="prmNameField">テキストエリアのname属性の値</param>
        /// <returns>テキストエリアの内容</returns>
        public static string GetTextArea(string prmInput, string prmNameField)
        {

            string result = "";
            // The replacement also turns the closing tag into CRLF followed by "</textarea". That
            // is exactly the end marker the patterns below require.
            prmInput = prmInput.Replace("<", "\r\n<");//全テキストエリア先頭の<を改行する

            // Group 2 lazily skips the rest of the opening tag up to its first '>'. Group 3 lazily
            // takes everything up to the first CRLF plus "</textarea", and Singleline lets it span
            // lines. Any '<' inside the content comes back with the inserted CRLF in front of it.
            // For <textarea name="memo" rows="3">hi</textarea> and name memo the result is "hi".
            Regex re = new Regex("name=\"" + prmNameField + "\"(?<2>.*?)>(?<3>.*?)\r\n</textarea", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            Match m = re.Match(prmInput);
            if (m.Success == true)
            {
                return result = m.Groups[3].Value;
            }
            else
            {
                // Falls back to a single-quoted name and then to an unquoted name followed by a
                // space, and the first success wins.
                re = new Regex("name='" + prmNameField + "'(?<2>.*?)>(?<3>.*?)\r\n</textarea", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                m = re.Match(prmInput);
                if (m.Success == true)
                {
                    return result = m.Groups[3].Value;
                }
                else
                {
                    re = new Regex("name=" + prmNameField + " (?<2>.*?)>(?<3>.*?)\r\n</textarea", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    m = re.Match(prmInput);
                    if (m.Success == true)
                    {
                        return result = m.Groups[3].Value;
                    }
                    else
                    {
                        // Empty when no textarea with that name matched in any of the three
                        // layouts.
                        return result = "";
                    }
                }
            }
        }

        /// <summary>
        /// select要素の中身を取得する
        /// </summary>
        /// <param name="prmInput">入力文字列 HTMLソースコード等</param>
        /// <param name="prmNameField">select要素のname属性</param>
        /// <returns></returns>
        public static string GetSelectBlock(string prmInput, string prmNameField)
        {

            string result = "";
            // The end marker below is "</select" without the CRLF, so it matches whether or not
            // the CRLF precedes it.
            prmInput = prmInput.Replace("<", "\r\n<");//全テキストエリア先頭の<を改行する

            // Group 3 is the inner text of the select up to the first "</select", option tags
            // included. Each '<' in it is still preceded by the inserted CRLF. Singleline lets the
            // match cover the many lines the insertion creates.
            Regex re = new Regex("name=\"" + prmNameField + "\"(?<2>.*?)>(?<3>.*?)</select", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            Match m = re.Match(prmInput);
            if (m.Success == true)
            {
                return result = m.Groups[3].Value;
            }
            else
            {
                // Falls back to a single-quoted name, then an unquoted name followed by a space.
                re = new Regex("name='" + prmNameField + "'(?<2>.*?)>(?<3>.*?)</select", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                m = re.Match(prmInput);
                if (m.Success == true)
                {
                    return result = m.Groups[3].Value;
                }
                else
                {
                    re = new Regex("name=" + prmNameField + " (?<2>.*?)>(?<3>.*?)</select", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    m = re.Match(prmInput);
                    if (m.Success == true)
                    {
                        return result = m.Groups[3].Value;
                    }
                    else
                    {
                        // Empty when no select with that name is found. GetSelectedValue then
                        // searches an empty string and also returns "".
                        return result = "";
                    }
                }
            }
        }


        /// <summary>
        /// selected要素を取得する
        /// </summary>
        /// <param name="prmInput">入力文字列 HTMLソースコードなど</param>
        /// <param name="prmNameField">select要素のname属性</param>
        /// <returns></returns>
        public static string GetSelectedValue(string prmInput, string prmNameField)
        {
            string result = "";
            // GetSelectBlock inserts the CRLF again, so inside the returned block each '<' has two
            // line breaks before it. The patterns below do not depend on how many there are.
            prmInput = prmInput.Replace("<", "\r\n<");//全テキストエリア先頭の<を改行する
            // Only the contents of the named select are searched, so value and selected attributes
            // elsewhere in the page are ignored.
            prmInput = GetSelectBlock(prmInput, prmNameField);

            // There is no Singleline here, so value and the word selected must sit on the same
            // line, that is, in one option tag and its following text. The word is matched as
            // plain text, case-insensitively. In <option value="1">A<option value="2" selected>B
            // the first line lacks selected, so the match is on the second and returns "2".
            Regex re = new Regex("value=\"(?<1>.*?)\"(?<2>.*?)selected", RegexOptions.IgnoreCase);
            Match m = re.Match(prmInput);
            if (m.Success == true)
            {
                return result = m.Groups[1].Value;
            }
            else
            {
                // Same, with selected written before the value.
                re = new Regex("selected(?<2>.*?)value=\"(?<1>.*?)\"", RegexOptions.IgnoreCase);
                m = re.Match(prmInput);
                if (m.Success == true)
                {
                    return result = m.Groups[1].Value;
                }
                else
                {
                    // Single-quoted value, in both orders.
                    re = new Regex("value='(?<1>.*?)'(?<2>.*?)selected", RegexOptions.IgnoreCase);
                    m = re.Match(prmInput);
                    if (m.Success == true)
                    {
                        return result = m.Groups[1].Value;
                    }
                    else
                    {
                        re = new Regex("selected(?<2>.*?)value='(?<1>.*?)'", RegexOptions.IgnoreCase);
                        m = re.Match(prmInput);
                        if (m.Success == true)
                        {
                            return result = m.Groups[1].Value;
                        }
                        else
                        {
                            // Unquoted value ending at the first space after value=, with selected
                            // found later on the same line.
                            re = new Regex("value=(?<1>.*?) (?<2>.*?)selected", RegexOptions.IgnoreCase);
                            m = re.Match(prmInput);
                            if (m.Success == true)
                            {
                                return result = m.Groups[1].Value;
                            }
                            else
                            {
                                // selected before an unquoted value, and the value must be
                                // followed by a space on the same line.
                                re = new Regex("selected(?<2>.*?)value=(?<1>.*?) ", RegexOptions.IgnoreCase);
                                m = re.Match(prmInput);
                                if (m.Success == true)
                                {
                                    return result = m.Groups[1].Value;
                                }
                                else
                                {
                                    return result = "";
                                }
                            }
                        }
                    }
                }
            }

        }


        /// <summary>
        /// チェックされているチェックボックスやラジオボタンのvalue属性を取得する
        /// </summary>
        /// <param name="prmInput">入力文字列 HTMLソースコードなど</param>
        /// <param name="prmNameField">チェックボックスやラジオボタンのname属性</param>
        /// <returns>チェックされているチェックボックスやラジオボタンのvalue属性</returns>
        public static string GetCheckedValue(string prmInput, string prmNameField)
        {
            string result = "";
            // Same line split as in GetText, and no pattern below uses Singleline. Name, value and
            // checked must therefore all be found within one tag and its following text.
            prmInput = prmInput.Replace("<", "\r\n<");

            // Eighteen patterns follow, covering all six orders of name, value and checked for
            // double quotes, then single quotes, then unquoted attributes. The first that matches
            // anywhere wins, and group 1 is the value. For <input type="radio" name="r" value="b"
            // checked> and name r this one returns "b". A line such as <input name="r" value="a">
            // has no checked and cannot match.
            Regex re = new Regex("name=\"" + prmNameField + "\"(?<3>.*?)value=\"(?<1>.*?)\"(?<2>.*?)checked", RegexOptions.IgnoreCase);
            Match m = re.Match(prmInput);
            if (m.Success == true)
            {
                return result = m.Groups[1].Value;
            }
            else
            {
                // Value, name, then checked, and here group 3 needs at least one character between
                // the name and checked.
                re = new Regex("value=\"(?<1>.*?)\"(?<2>.*?)name=\"" + prmNameField + "\"(?<3>.+?)checked", RegexOptions.IgnoreCase);
                m = re.Match(prmInput);
                if (m.Success == true)
                {
                    return result = m.Groups[1].Value;
                }
                else
                {
                    // Name, checked, then value.
                    re = new Regex("name=\"" + prmNameField + "\"(?<3>.*?)checked(?<2>.*?)value=\"(?<1>.*?)\"", RegexOptions.IgnoreCase);
                    m = re.Match(prmInput);
                    if (m.Success == true)
                    {
                        return result = m.Groups[1].Value;
                    }
                    else
                    {
                        // Value, checked, then name.
                        re = new Regex("value=\"(?<1>.*?)\"(?<2>.*?)checked(?<3>.*?)name=\"" + prmNameField + "\"", RegexOptions.IgnoreCase);
                        m = re.Match(prmInput);
                        if (m.Success == true)
                        {
                            return result = m.Groups[1].Value;
                        }
                        else
                        {
                            // Checked first, then name, then value.
                            re = new Regex("checked(?<2>.*?)name=\"" + prmNameField + "\"(?<3>.*?)value=\"(?<1>.*?)\"", RegexOptions.IgnoreCase);
                            m = re.Match(prmInput);
                            if (m.Success == true)
                            {
                                return result = m.Groups[1].Value;
                            }
                            else
                            {
                                // Checked, value, then name, which ends the double-quoted set.
                                re = new Regex("checked(?<3>.*?)value=\"(?<1>.*?)\"(?<2>.*?)name=\"" + prmNameField + "\"", RegexOptions.IgnoreCase);
                                m = re.Match(prmInput);
                                if (m.Success == true)
                                {
                                    return result = m.Groups[1].Value;
                                }
                                else
                                {
                                    // Single-quoted attributes, in the same six orders as the
                                    // double-quoted ones.
                                    re = new Regex("name='" + prmNameField + "'(?<3>.*?)value='(?<1>.*?)'(?<2>.*?)checked", RegexOptions.IgnoreCase);
                                    m = re.Match(prmInput);
                                    if (m.Success == true)
                                    {
                                        return result = m.Groups[1].Value;
                                    }
                                    else
                                    {
                                        re = new Regex("value='(?<1>.*?)'(?<2>.*?)name='" + prmNameField + "'(?<3>.*?)checked", RegexOptions.IgnoreCase);
                                        m = re.Match(prmInput);
                                        if (m.Success == true)
                                        {
                                            return result = m.Groups[1].Value;
                                        }
                                        else
                                        {
                                            re = new Regex("name='" + prmNameField + "'(?<3>.*?)checked(?<2>.*?)value='(?<1>.*?)'", RegexOptions.IgnoreCase);
                                            m = re.Match(prmInput);
                                            if (m.Success == true)
                                            {
                                                return result = m.Groups[1].Value;
                                            }
                                            else
                                            {
                                                re = new Regex("value='(?<1>.*?)'(?<2>.*?)checked(?<3>.*?)name='" + prmNameField + "'", RegexOptions.IgnoreCase);
                                                m = re.Match(prmInput);
                                                if (m.Success == true)
                                                {
                                                    return result = m.Groups[1].Value;
                                                }
                                                else
                                                {
                                                    re = new Regex("checked(?<2>.*?)name='" + prmNameField + "'(?<3>.*?)value='(?<1>.*?)'", RegexOptions.IgnoreCase);
                                                    m = re.Match(prmInput);
                                                    if (m.Success == true)
                                                    {
                                                        return result = m.Groups[1].Value;
                                                    }
                                                    else
                                                    {
                                                        re = new Regex("checked(?<3>.*?)value='(?<1>.*?)'(?<2>.*?)name='" + prmNameField + "'", RegexOptions.IgnoreCase);
                                                        m = re.Match(prmInput);
                                                        if (m.Success == true)
                                                        {
                                                            return result = m.Groups[1].Value;
                                                        }
                                                        else
                                                        {
                                                            // Unquoted attributes in the same six orders. The
                                                            // name and the value must each be followed by a
                                                            // space, and the value ends at that space.
                                                            re = new Regex("name=" + prmNameField + " (?<3>.*?)value=(?<1>.*?) (?<2>.*?)checked", RegexOptions.IgnoreCase);
                                                            m = re.Match(prmInput);
                                                            if (m.Success == true)
                                                            {
                                                                return result = m.Groups[1].Value;
                                                            }
                                                            else
                                                            {
                                                                re = new Regex("value=(?<1>.*?) (?<2>.*?)name=" + prmNameField + " (?<3>.*?)checked", RegexOptions.IgnoreCase);
                                                                m = re.Match(prmInput);
                                                                if (m.Success == true)
                                                                {
                                                                    return result = m.Groups[1].Value;
                                                                }
                                                                else
                                                                {
                                                                    re = new Regex("name=" + prmNameField + " (?<3>.*?)checked(?<2>.*?)value=(?<1>.*?) ", RegexOptions.IgnoreCase);
                                                                    m = re.Match(prmInput);
                                                                    if (m.Success == true)
                                                                    {
                                                                        return result = m.Groups[1].Value;
                                                                    }
                                                                    else
                                                                    {
                                                                        re = new Regex("value=(?<1>.*?) (?<2>.*?)checked(?<3>.*?)name=" + prmNameField + " ", RegexOptions.IgnoreCase);
                                                                        m = re.Match(prmInput);
                                                                        if (m.Success == true)
                                                                        {
                                                                            return result = m.Groups[1].Value;
                                                                        }
                                                                        else
                                                                        {
                                                                            re = new Regex("checked(?<2>.*?)name=" + prmNameField + " (?<3>.*?)value=(?<1>.*?) ", RegexOptions.IgnoreCase);
                                                                            m = re.Match(prmInput);
                                                                            if (m.Success == true)
                                                                            {
                                                                                return result = m.Groups[1].Value;
                                                                            }
                                                                            else
                                                                            {
                                                                                re = new Regex("checked(?<3>.*?)value=(?<1>.*?) (?<2>.*?)name=" + prmNameField + " ", RegexOptions.IgnoreCase);
                                                                                m = re.Match(prmInput);
                                                                                if (m.Success == true)
                                                                                {
                                                                                    return result = m.Groups[1].Value;
                                                                                }
                                                                                else
                                                                                {
                                                                                    // None of the eighteen layouts matched.
                                                                                    return result = "";
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region リスト4.16 デリートメソッド
        /// <summary>
        /// html要素を取り除く
        /// </summary>
        /// <param name="prmInput">文字列</param>
        /// <returns>文字列</returns>
        public static string DeleteTag(string prmInput)
        {
            // Decodes entities first, then deletes a fixed list of tags one pattern at a time,
            // keeping the text between them. For "<P class='x'>A&amp;B</p>", decoding gives "<P
            // class='x'>A&B</p>", and the case-insensitive p patterns leave "A&B".
            string result = prmInput;

            // A full-width "＆" is first turned into "&" so it can start an entity. Decoding three
            // times resolves entities encoded up to three levels deep. For example, "&amp;amp;lt;"
            // becomes "&amp;lt;", then "&lt;", then "<". Decoding happens before tag removal, so
            // tags that were entity-encoded in the page are removed as well.
            result = System.Web.HttpUtility.HtmlDecode(System.Web.HttpUtility.HtmlDecode(System.Web.HttpUtility.HtmlDecode(result.Replace("＆", "&"))));

            //削除するタグたち
            result = Regex.Replace(result, "<strong.*?>", "", RegexOptions.IgnoreCase);
            // Each Replace removes every occurrence across the whole string. Patterns with .*?
            // take the tag with its attributes, ending at the first '>'; without Singleline the
            // match cannot cross a line break.
            result = Regex.Replace(result, "</strong>", "", RegexOptions.IgnoreCase);
            result = Regex.Replace(result, "<em>", "", RegexOptions.IgnoreCase);
            result = Regex.Replace(result, "</em>", "", RegexOptions.IgnoreCase);
            result = Regex.Replace(result, "<strike>", "", RegexOptions.IgnoreCase);
            result = Regex.Replace(result, "</strike>", "", RegexOptions.IgnoreCase);
            result = Regex.Replace(result, "<u>", "", RegexOptions.IgnoreCase);
            result = Regex.Replace(result, "</u>", "", RegexOptions.IgnoreCase);
            result = Regex.Replace(result, "<span.*?>", "", RegexOptions.IgnoreCase);
            result = Regex.Replace(result, "</span>", "", RegexOptions.IgnoreCase);
            // Like the other .*? patterns, this one matches any tag that merely begins with these
            // letters, so "<a.*?>" also removes tags such as <abbr> or <area>.
            result = Regex.Replace(result, "<a.*?>", "", RegexOptions.IgnoreCase);
            result = Regex.Replace(result, "</a>", "", RegexOptions.IgnoreCase);
            // Likewise "<p.*?>" also removes <pre> and <param>.
            result = Regex.Replace(result, "<p.*?>", "", RegexOptions.IgnoreCase);
            result = Regex.Replace(result, "</p>", "", RegexOptions.IgnoreCase);
            result = Regex.Replace(result, "<div.*?>", "", RegexOptions.IgnoreCase);
            result = Regex.Replace(result, "</div>", "", RegexOptions.IgnoreCase);
            result = Regex.Replace(result, "<img.*?>", "", RegexOptions.IgnoreCase);
            result = Regex.Replace(result, "<br.*?>", "", RegexOptions.IgnoreCase);
            result = Regex.Replace(result, "</br>", "", RegexOptions.IgnoreCase);
            result = Regex.Replace(result, "<font.*?>", "", RegexOptions.IgnoreCase);
            result = Regex.Replace(result, "</font>", "", RegexOptions.IgnoreCase);
            // The greedy .* extends this removal to the last '>' on the same line, not just to the
            // comment's own end. A comment spanning several lines is not matched.
            result = Regex.Replace(result, "<!--.*>", "", RegexOptions.IgnoreCase);
            result = Regex.Replace(result, "<o:p>", "", RegexOptions.IgnoreCase);
            result = Regex.Replace(result, "</o:p>", "", RegexOptions.IgnoreCase);
            // Runs after the <br> patterns, and "<b.*?>" also matches <body>, <blockquote> and any
            // other tag starting with b.
            result = Regex.Replace(result, "<b.*?>", "", RegexOptions.IgnoreCase);
            result = Regex.Replace(result, "</b>", "", RegexOptions.IgnoreCase);
            result = Regex.Replace(result, "<table.*?>", "", RegexOptions.IgnoreCase);
            result = Regex.Replace(result, "</table>", "", RegexOptions.IgnoreCase);
            // Tags listed without .*? are removed only in their exact bare form, so <tr> goes
            // while <tr class="x"> stays.
            result = Regex.Replace(result, "<tr>", "", RegexOptions.IgnoreCase);
            result = Regex.Replace(result, "</tr>", "", RegexOptions.IgnoreCase);
            result = Regex.Replace(result, "<td.*?>", "", RegexOptions.IgnoreCase);
            result = Regex.Replace(result, "</td>", "", RegexOptions.IgnoreCase);
            result = Regex.Replace(result, "<tbody.*?>", "", RegexOptions.IgnoreCase);
            result = Regex.Replace(result, "</tbody>", "", RegexOptions.IgnoreCase);
            // Only the script tags themselves are removed, and the code between them remains in
            // the result.
            result = Regex.Replace(result, "<script.*?>", "", RegexOptions.IgnoreCase);
            result = Regex.Replace(result, "</script>", "", RegexOptions.IgnoreCase);
            return result;
        }
        #endregion



        #region リスト4.17 正規表現文字列をグループに分けて取得するメソッド
        /// <summary>
        /// TargetをExpressionで正規表現し一致したものをstring[]で返す
        /// </summary>
        /// <param name="prmTarget">正規表現するString</param>
        /// <param name="prmExpression">正規表現</param>
        /// <param name="prmGroupCount">グループ数</param>
        /// <returns>正規表現した結果をGroupsの数ぶんのString[]</returns>
        public static string[] GetGroups(string prmTarget, string prmExpression, int prmGroupCount)
        {
            // The expression is used as given with default options. If nothing matches, every
            // Groups[i].Value is "", so the array fills with empty strings instead of failing.
            Regex reg = new Regex(prmExpression);
            Match m = reg.Match(prmTarget);
            // The array has one slot more than prmGroupCount: index 0 holds the whole match and
            // 1..prmGroupCount the numbered groups. For "ab12" with "([a-z]+)([0-9]+)" and 2 the
            // result is {"ab12", "ab", "12"}. A group number beyond those in the pattern yields
            // "", because Groups returns an unsuccessful group for it.
            string[] result = new string[prmGroupCount + 1];
            for (int i = 0; i < prmGroupCount + 1; i++)
            {
                result[i] = "";
                result[i] = m.Groups[i].Value;
            }
            return result;
        }

        /// <summary>
        /// TargetをExpressionで正規表現し一致したものをstring[]で返す
        /// </summary>
        /// <param name="prmTarget">正規表現するString</param>
        /// <param name="prmExpression">正規表現</param>
        /// <param name="prmGroupCount">グループ数</param>
        /// <param name="prmRegexOption">正規表現オプション</param>
        /// <returns>正規表現した結果をGroupsの数ぶんのString[]</returns>
        public static string[] GetGroups(string prmTarget, string prmExpression, int prmGroupCount, System.Text.RegularExpressions.RegexOptions prmRegexOption)
        {
            // Same as the overload above, except that the caller's options, such as IgnoreCase or
            // Singleline, are applied when the pattern is built.
            Regex reg = new Regex(prmExpression, prmRegexOption);
            Match m = reg.Match(prmTarget);
            string[] result = new string[prmGroupCount + 1];
            for (int i = 0; i < prmGroupCount + 1; i++)
            {
                result[i] = "";
                result[i] = m.Groups[i].Value;
            }
            return result;
        }

        /// <summary>
        /// (?<1>~)を正規表現て該当したものを返す
        /// </summary>
        /// <param name="prmTarget">正規表現するString</param>
        /// <param name="prmExpression">正規表現</param>
        /// <returns>(?<1>~)に該当したもの</returns>
        public static string GetGroups(string prmTarget, string prmExpression)
        {
            string result = "";
            Regex reg = new Regex(prmExpression);
            Match m = reg.Match(prmTarget);
            // Returns group number 1, such as an explicit (?<1>...) group. A failed match or a
            // pattern without group 1 gives "".
            result = m.Groups[1].Value;
            return result;
        }
        /// <summary>
        /// (?<1>~)を正規表現して該当したものを返す
        /// </summary>
        /// <param name="prmTarget">正規表現するString</param>
        /// <param name="prmExpression">正規表現</param>
        /// <param name="prmRegexOption">正規表現オプション</param>
        /// <returns>(?<1>~)に該当したもの</returns>
        public static string GetGroups(string prmTarget, string prmExpression, System.Text.RegularExpressions.RegexOptions prmRegexOption)
        {
            string result = "";
            // Same as the overload above with the caller's options applied; for example,
            // Singleline lets group 1 span lines.
            Regex reg = new Regex(prmExpression, prmRegexOption);
            Match m = reg.Match(prmTarget);
            result = m.Groups[1].Value;
            return result;
        }
        #endregion



    }

    #region リスト4.14 RegexExceptionクラス
    /// <summary>
    /// An Exception subtype that adds no members. Both constructors pass the message, and the inner
    /// exception when one is given, straight to Exception.
    /// </summary>
    public class RegexException : Exception
    {
        public RegexException(string prmMessage) : base (prmMessage)
        {

        }
        public RegexException(string prmMessage, Exception prmInnerException) : base(prmMessage, prmInnerException)
        {

        }
    }
    #endregion
}
