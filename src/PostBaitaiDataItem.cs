/*
 * Wraps one string value for a posted field. The constructor turns null into an empty string, but
 * the Value setter stores whatever it is given, including null.
 */
using System;

namespace ValriTia
{
    public class PostBaitaiDataItem
    {
        // コンストラクタ - PostBaitaiDataItem
        public PostBaitaiDataItem(string prmValue)
        {
            if (prmValue != null)
            {
                try
                {
                    value = prmValue;
                }
                catch
                {
                    throw new ArgumentException();
                }
            }
            else
            {
                value = "";
            }
        }

        /// <summary>
        /// データの値.
        /// </summary>
        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }

        /// <summary>
        /// 値.
        /// </summary>
        string value;
    }
}
