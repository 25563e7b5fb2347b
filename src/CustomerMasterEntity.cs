/*
 * Holds one customer record as a data contract whose properties serialize under snake_case names
 * such as belmenia_id and shop_num. The copy constructor duplicates each property of another
 * instance, and Equals compares the same properties one at a time, so a caller can snapshot a
 * record and later test whether it has changed. Because both methods list the 33 properties by
 * hand, a property added to the class must also be added to both, or copies will drop it and
 * comparisons will ignore it.
 */
using System;
using System.Runtime.Serialization;

namespace ValriTia
{
    /// <summary>
    /// お客さま用のクラス
    /// </summary>
    [DataContract]
    public class CustomerMasterEntity
    {
        /// <summary>
        /// Leaves every string property null, every int at 0 and every DateTime at
        /// DateTime.MinValue.
        /// </summary>
        public CustomerMasterEntity()
        {
        }

        // コンストラクタ
        public CustomerMasterEntity(CustomerMasterEntity prmCustomerInfo)
        {
            // Copies all 33 properties in declaration order; prmCustomerInfo must not be null,
            // since its members are read directly. Strings are immutable, so sharing the
            // references gives the copy the same values without aliasing problems, and ints and
            // DateTimes are value types.
            BelmeniaID = prmCustomerInfo.BelmeniaID;
            BelmeniaPassword = prmCustomerInfo.BelmeniaPassword;
            CustomerName = prmCustomerInfo.CustomerName;
            ShopNum = prmCustomerInfo.ShopNum;
            OrderDate = prmCustomerInfo.OrderDate;
            ChangeShopNum = prmCustomerInfo.ChangeShopNum;
            CustomerTantouName = prmCustomerInfo.CustomerTantouName;
            CustomerAddress = prmCustomerInfo.CustomerAddress;
            CustomerTel = prmCustomerInfo.CustomerTel;
            CustomerMail = prmCustomerInfo.CustomerMail;
            EigyoTantouName = prmCustomerInfo.EigyoTantouName;
            DairitenName = prmCustomerInfo.DairitenName;
            DounyuDate = prmCustomerInfo.DounyuDate;
            KakuninDate = prmCustomerInfo.KakuninDate;
            OtameshiEndDate = prmCustomerInfo.OtameshiEndDate;
            KakinDate = prmCustomerInfo.KakinDate;
            TouketsuDate = prmCustomerInfo.TouketsuDate;
            OchiDate = prmCustomerInfo.OchiDate;
            DeleteDate = prmCustomerInfo.DeleteDate;
            OchiTantouName = prmCustomerInfo.OchiTantouName;
            DeleteTantouName = prmCustomerInfo.DeleteTantouName;
            PrefId = prmCustomerInfo.PrefId;
            EigyoStatus = prmCustomerInfo.EigyoStatus;
            JyuchuId = prmCustomerInfo.JyuchuId;
            NextEndDate = prmCustomerInfo.NextEndDate;
            HoujinName = prmCustomerInfo.HoujinName;
            RenrakuTimeStart = prmCustomerInfo.RenrakuTimeStart;
            RenrakuTimeEnd = prmCustomerInfo.RenrakuTimeEnd;
            SyoukaiCode = prmCustomerInfo.SyoukaiCode;
            OemCode = prmCustomerInfo.OemCode;
            CsvCode = prmCustomerInfo.CsvCode;
            RegistDate = prmCustomerInfo.RegistDate;
            UpdateDate = prmCustomerInfo.UpdateDate;
        }

        // サービスID
        [DataMember(Name = "belmenia_id")]
        public string BelmeniaID { get; set; }

        // サービスパスワード
        [DataMember(Name = "belmenia_password")]
        public string BelmeniaPassword { get; set; }

        // お客さま名
        [DataMember(Name = "customer_name")]
        public string CustomerName { get; set; }

        // 店舗数
        [DataMember(Name = "shop_num")]
        public int ShopNum { get; set; }

        // 注文日
        [DataMember(Name = "order_date")]
        public DateTime OrderDate { get; set; }

        // 変更予定店舗数
        [DataMember(Name = "change_shop_num")]
        public int ChangeShopNum { get; set; }

        // お客さま（担当者名）
        [DataMember(Name = "customer_tantou_name")]
        public string CustomerTantouName { get; set; }

        // お客さま （住所）
        [DataMember(Name = "customer_address")]
        public string CustomerAddress { get; set; }

        // お客さま（電話番号）
        [DataMember(Name = "customer_tel")]
        public string CustomerTel { get; set; }

        // お客さま （メールアドレス）
        [DataMember(Name = "customer_mail")]
        public string CustomerMail { get; set; }

        // 営業担当者（営業担当者名）
        [DataMember(Name = "eigyo_tantou_name")]
        public string EigyoTantouName { get; set; }

        // 代理店名
        [DataMember(Name = "dairiten_name")]
        public string DairitenName { get; set; }

        // 導入日
        [DataMember(Name = "dounyu_date")]
        public DateTime DounyuDate { get; set; }

        // 確認日
        [DataMember(Name = "kakunin_date")]
        public DateTime KakuninDate { get; set; }

        // お試し終了日
        [DataMember(Name = "otameshi_end_date")]
        public DateTime OtameshiEndDate { get; set; }

        // 課金日
        [DataMember(Name = "kakin_date")]
        public DateTime KakinDate { get; set; }

        // 凍結日
        [DataMember(Name = "touketsu_date")]
        public DateTime TouketsuDate { get; set; }

        // 落ち確定日
        [DataMember(Name = "ochi_date")]
        public DateTime OchiDate { get; set; }

        // 削除日
        [DataMember(Name = "delete_date")]
        public DateTime DeleteDate { get; set; }

        // 落ち担当者名
        [DataMember(Name = "ochi_tantou_name")]
        public string OchiTantouName { get; set; }

        // 削除担当者名
        [DataMember(Name = "delete_tantou_name")]
        public string DeleteTantouName { get; set; }

        // 都道府県ID
        [DataMember(Name = "pref_id")]
        public string PrefId { get; set; }

        // 営業状況
        [DataMember(Name = "eigyo_status")]
        public string EigyoStatus { get; set; }

        // 受注ID
        [DataMember(Name = "jyuchu_id")]
        public string JyuchuId { get; set; }

        // 次回終了日
        [DataMember(Name = "next_end_date")]
        public DateTime NextEndDate { get; set; }

        // 法人名
        [DataMember(Name = "houjin_name")]
        public string HoujinName { get; set; }

        // 連絡時間（開始時間）
        [DataMember(Name = "renraku_time_start")]
        public string RenrakuTimeStart { get; set; }

        // 連絡時間（終了時間）
        [DataMember(Name = "renraku_time_end")]
        public string RenrakuTimeEnd { get; set; }

        // 紹介コード
        [DataMember(Name = "syoukai_code")]
        public string SyoukaiCode { get; set; }

        // OEMコード
        [DataMember(Name = "oem_code")]
        public string OemCode { get; set; }

        // csvコード
        [DataMember(Name = "csv_code")]
        public string CsvCode { get; set; }

        // 登録日時
        [DataMember(Name = "regist_date")]
        public DateTime RegistDate { get; set; }

        // 更新日時
        [DataMember(Name = "update_date")]
        public DateTime UpdateDate { get; set; }

        // CustomerMasterEntityのデータが等しいかどうかを検査.
        public bool Equals(CustomerMasterEntity prmCustomerInfo)
        {
            // Starts at true and becomes false if any one property differs. For example, two
            // records that are identical except for ShopNum 3 versus 4 give false. Strings compare
            // by content, and DateTime values compare by ticks only, so two dates with the same
            // ticks but different Kind count as equal. This is a separate overload, not an
            // override of object.Equals, so it has no effect on GetHashCode, on the == operator or
            // on collections that call object.Equals.
            bool retv = true;

            // データが違っていたら、
            if (BelmeniaID != prmCustomerInfo.BelmeniaID ||
                BelmeniaPassword != prmCustomerInfo.BelmeniaPassword ||
                CustomerName != prmCustomerInfo.CustomerName ||
                ShopNum != prmCustomerInfo.ShopNum ||
                OrderDate != prmCustomerInfo.OrderDate ||
                ChangeShopNum != prmCustomerInfo.ChangeShopNum ||
                CustomerTantouName != prmCustomerInfo.CustomerTantouName ||
                CustomerAddress != prmCustomerInfo.CustomerAddress ||
                CustomerTel != prmCustomerInfo.CustomerTel ||
                CustomerMail != prmCustomerInfo.CustomerMail ||
                EigyoTantouName != prmCustomerInfo.EigyoTantouName ||
                DairitenName != prmCustomerInfo.DairitenName ||
                DounyuDate != prmCustomerInfo.DounyuDate ||
                KakuninDate != prmCustomerInfo.KakuninDate ||
                OtameshiEndDate != prmCustomerInfo.OtameshiEndDate ||
                KakinDate != prmCustomerInfo.KakinDate ||
                TouketsuDate != prmCustomerInfo.TouketsuDate ||
                OchiDate != prmCustomerInfo.OchiDate ||
                DeleteDate != prmCustomerInfo.DeleteDate ||
                OchiTantouName != prmCustomerInfo.OchiTantouName ||
                DeleteTantouName != prmCustomerInfo.DeleteTantouName ||
                PrefId != prmCustomerInfo.PrefId ||
                EigyoStatus != prmCustomerInfo.EigyoStatus ||
                JyuchuId != prmCustomerInfo.JyuchuId ||
                NextEndDate != prmCustomerInfo.NextEndDate ||
                HoujinName != prmCustomerInfo.HoujinName ||
                RenrakuTimeStart != prmCustomerInfo.RenrakuTimeStart ||
                RenrakuTimeEnd != prmCustomerInfo.RenrakuTimeEnd ||
                SyoukaiCode != prmCustomerInfo.SyoukaiCode ||
                OemCode != prmCustomerInfo.OemCode ||
                CsvCode != prmCustomerInfo.CsvCode ||
                RegistDate != prmCustomerInfo.RegistDate ||
                UpdateDate != prmCustomerInfo.UpdateDate)
            {
                // A single mismatch is enough to decide the result, and the || chain stops
                // evaluating at the first difference it finds.
                retv = false;
            }

            // prmCustomerInfo must not be null, because its properties are dereferenced in the
            // comparison above.
            return retv;
        }
    }
}
