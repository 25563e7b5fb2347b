using System;
using System.Runtime.Serialization;

namespace ValriTia
{
    /// <summary>
    /// タイマーテンプレート用クラス
    /// </summary>
    [DataContract]
    public class TimerTemplateEntity
    {
        // 店舗ID
        [DataMember(Name = "shop_id")]
        public long ShopID { get; set; }

        // コンテントID
        [DataMember(Name = "content_id")]
        public string ContentID { get; set; }

        // 曜日ID
        [DataMember(Name = "youbi_id")]
        public string YoubiID { get; set; }

        // 有効の有無
        [DataMember(Name = "valid")]
        public bool Valid { get; set; }

        // 時間1
        [DataMember(Name = "time1")]
        public string Time1 { get; set; }

        // 時間2
        [DataMember(Name = "time2")]
        public string Time2 { get; set; }

        // 時間3
        [DataMember(Name = "time3")]
        public string Time3 { get; set; }

        // 時間4
        [DataMember(Name = "time4")]
        public string Time4 { get; set; }

        // 時間5
        [DataMember(Name = "time5")]
        public string Time5 { get; set; }

        // 時間6
        [DataMember(Name = "time6")]
        public string Time6 { get; set; }

        // 時間7
        [DataMember(Name = "time7")]
        public string Time7 { get; set; }

        // 時間8
        [DataMember(Name = "time8")]
        public string Time8 { get; set; }

        // 時間9
        [DataMember(Name = "time9")]
        public string Time9 { get; set; }

        // 時間10
        [DataMember(Name = "time10")]
        public string Time10 { get; set; }

        // 時間11
        [DataMember(Name = "time11")]
        public string Time11 { get; set; }

        // 時間12
        [DataMember(Name = "time12")]
        public string Time12 { get; set; }

        // 時間13
        [DataMember(Name = "time13")]
        public string Time13 { get; set; }

        // 時間14
        [DataMember(Name = "time14")]
        public string Time14 { get; set; }

        // 時間15
        [DataMember(Name = "time15")]
        public string Time15 { get; set; }

        // 時間16
        [DataMember(Name = "time16")]
        public string Time16 { get; set; }

        // 時間17
        [DataMember(Name = "time17")]
        public string Time17 { get; set; }

        // 時間18
        [DataMember(Name = "time18")]
        public string Time18 { get; set; }

        // 時間19
        [DataMember(Name = "time19")]
        public string Time19 { get; set; }

        // 時間20
        [DataMember(Name = "time20")]
        public string Time20 { get; set; }

        // 時間21
        [DataMember(Name = "time21")]
        public string Time21 { get; set; }

        // 時間22
        [DataMember(Name = "time22")]
        public string Time22 { get; set; }

        // 時間23
        [DataMember(Name = "time23")]
        public string Time23 { get; set; }

        // 時間24
        [DataMember(Name = "time24")]
        public string Time24 { get; set; }

        // サブコンテントID1
        [DataMember(Name = "sub_content_id1")]
        public string SubContentID1 { get; set; }

        // サブコンテントID2
        [DataMember(Name = "sub_content_id2")]
        public string SubContentID2 { get; set; }

        // サブコンテントID3
        [DataMember(Name = "sub_content_id3")]
        public string SubContentID3 { get; set; }

        // サブコンテントID4
        [DataMember(Name = "sub_content_id4")]
        public string SubContentID4 { get; set; }

        // サブコンテントID5
        [DataMember(Name = "sub_content_id5")]
        public string SubContentID5 { get; set; }

        // サブコンテントID6
        [DataMember(Name = "sub_content_id6")]
        public string SubContentID6 { get; set; }

        // サブコンテントID7
        [DataMember(Name = "sub_content_id7")]
        public string SubContentID7 { get; set; }

        // サブコンテントID8
        [DataMember(Name = "sub_content_id8")]
        public string SubContentID8 { get; set; }

        // サブコンテントID9
        [DataMember(Name = "sub_content_id9")]
        public string SubContentID9 { get; set; }

        // サブコンテントID10
        [DataMember(Name = "sub_content_id10")]
        public string SubContentID10 { get; set; }

        // サブコンテントID11
        [DataMember(Name = "sub_content_id11")]
        public string SubContentID11 { get; set; }

        // サブコンテントID12
        [DataMember(Name = "sub_content_id12")]
        public string SubContentID12 { get; set; }

        // サブコンテントID13
        [DataMember(Name = "sub_content_id13")]
        public string SubContentID13 { get; set; }

        // サブコンテントID14
        [DataMember(Name = "sub_content_id14")]
        public string SubContentID14 { get; set; }

        // サブコンテントID15
        [DataMember(Name = "sub_content_id15")]
        public string SubContentID15 { get; set; }

        // サブコンテントID16
        [DataMember(Name = "sub_content_id16")]
        public string SubContentID16 { get; set; }

        // サブコンテントID17
        [DataMember(Name = "sub_content_id17")]
        public string SubContentID17 { get; set; }

        // サブコンテントID18
        [DataMember(Name = "sub_content_id18")]
        public string SubContentID18 { get; set; }

        // サブコンテントID19
        [DataMember(Name = "sub_content_id19")]
        public string SubContentID19 { get; set; }

        // サブコンテントID20
        [DataMember(Name = "sub_content_id20")]
        public string SubContentID20 { get; set; }

        // サブコンテントID21
        [DataMember(Name = "sub_content_id21")]
        public string SubContentID21 { get; set; }

        // サブコンテントID22
        [DataMember(Name = "sub_content_id22")]
        public string SubContentID22 { get; set; }

        // サブコンテントID23
        [DataMember(Name = "sub_content_id23")]
        public string SubContentID23 { get; set; }

        // サブコンテントID24
        [DataMember(Name = "sub_content_id24")]
        public string SubContentID24 { get; set; }

        // テンプレートID1
        [DataMember(Name = "template_id1")]
        public int TemplateID1 { get; set; }

        // テンプレートID2
        [DataMember(Name = "template_id2")]
        public int TemplateID2 { get; set; }

        // テンプレートID3
        [DataMember(Name = "template_id3")]
        public int TemplateID3 { get; set; }

        // テンプレートID4
        [DataMember(Name = "template_id4")]
        public int TemplateID4 { get; set; }

        // テンプレートID5
        [DataMember(Name = "template_id5")]
        public int TemplateID5 { get; set; }

        // テンプレートID6
        [DataMember(Name = "template_id6")]
        public int TemplateID6 { get; set; }

        // テンプレートID7
        [DataMember(Name = "template_id7")]
        public int TemplateID7 { get; set; }

        // テンプレートID8
        [DataMember(Name = "template_id8")]
        public int TemplateID8 { get; set; }

        // テンプレートID9
        [DataMember(Name = "template_id9")]
        public int TemplateID9 { get; set; }

        // テンプレートID10
        [DataMember(Name = "template_id10")]
        public int TemplateID10 { get; set; }

        // テンプレートID11
        [DataMember(Name = "template_id11")]
        public int TemplateID11 { get; set; }

        // テンプレートID12
        [DataMember(Name = "template_id12")]
        public int TemplateID12 { get; set; }

        // テンプレートID13
        [DataMember(Name = "template_id13")]
        public int TemplateID13 { get; set; }

        // テンプレートID14
        [DataMember(Name = "template_id14")]
        public int TemplateID14 { get; set; }

        // テンプレートID15
        [DataMember(Name = "template_id15")]
        public int TemplateID15 { get; set; }

        // テンプレートID16
        [DataMember(Name = "template_id16")]
        public int TemplateID16 { get; set; }

        // テンプレートID17
        [DataMember(Name = "template_id17")]
        public int TemplateID17 { get; set; }

        // テンプレートID18
        [DataMember(Name = "template_id18")]
        public int TemplateID18 { get; set; }

        // テンプレートID19
        [DataMember(Name = "template_id19")]
        public int TemplateID19 { get; set; }

        // テンプレートID20
        [DataMember(Name = "template_id20")]
        public int TemplateID20 { get; set; }

        // テンプレートID21
        [DataMember(Name = "template_id21")]
        public int TemplateID21 { get; set; }

        // テンプレートID22
        [DataMember(Name = "template_id22")]
        public int TemplateID22 { get; set; }

        // テンプレートID23
        [DataMember(Name = "template_id23")]
        public int TemplateID23 { get; set; }

        // テンプレートID24
        [DataMember(Name = "template_id24")]
        public int TemplateID24 { get; set; }

        // 空席確認ID1
        [DataMember(Name = "kuuseki_id1")]
        public string KuusekiId1 { get; set; }

        // 空席確認ID2
        [DataMember(Name = "kuuseki_id2")]
        public string KuusekiId2 { get; set; }

        // 空席確認ID3
        [DataMember(Name = "kuuseki_id3")]
        public string KuusekiId3 { get; set; }

        // 空席確認ID4
        [DataMember(Name = "kuuseki_id4")]
        public string KuusekiId4 { get; set; }

        // 空席確認ID5
        [DataMember(Name = "kuuseki_id5")]
        public string KuusekiId5 { get; set; }

        // 空席確認ID6
        [DataMember(Name = "kuuseki_id6")]
        public string KuusekiId6 { get; set; }

        // 空席確認ID7
        [DataMember(Name = "kuuseki_id7")]
        public string KuusekiId7 { get; set; }

        // 空席確認ID8
        [DataMember(Name = "kuuseki_id8")]
        public string KuusekiId8 { get; set; }

        // 空席確認ID9
        [DataMember(Name = "kuuseki_id9")]
        public string KuusekiId9 { get; set; }

        // 空席確認ID10
        [DataMember(Name = "kuuseki_id10")]
        public string KuusekiId10 { get; set; }

        // 空席確認ID11
        [DataMember(Name = "kuuseki_id11")]
        public string KuusekiId11 { get; set; }

        // 空席確認ID12
        [DataMember(Name = "kuuseki_id12")]
        public string KuusekiId12 { get; set; }

        // 空席確認ID13
        [DataMember(Name = "kuuseki_id13")]
        public string KuusekiId13 { get; set; }

        // 空席確認ID14
        [DataMember(Name = "kuuseki_id14")]
        public string KuusekiId14 { get; set; }

        // 空席確認ID15
        [DataMember(Name = "kuuseki_id15")]
        public string KuusekiId15 { get; set; }

        // 空席確認ID16
        [DataMember(Name = "kuuseki_id16")]
        public string KuusekiId16 { get; set; }

        // 空席確認ID17
        [DataMember(Name = "kuuseki_id17")]
        public string KuusekiId17 { get; set; }

        // 空席確認ID18
        [DataMember(Name = "kuuseki_id18")]
        public string KuusekiId18 { get; set; }

        // 空席確認ID19
        [DataMember(Name = "kuuseki_id19")]
        public string KuusekiId19 { get; set; }

        // 空席確認ID20
        [DataMember(Name = "kuuseki_id20")]
        public string KuusekiId20 { get; set; }

        // 空席確認ID21
        [DataMember(Name = "kuuseki_id21")]
        public string KuusekiId21 { get; set; }

        // 空席確認ID22
        [DataMember(Name = "kuuseki_id22")]
        public string KuusekiId22 { get; set; }

        // 空席確認ID23
        [DataMember(Name = "kuuseki_id23")]
        public string KuusekiId23 { get; set; }

        // 空席確認ID24
        [DataMember(Name = "kuuseki_id24")]
        public string KuusekiId24 { get; set; }

        // 登録日時
        [DataMember(Name = "regist_date")]
        public DateTime RegistDate { get; set; }

        // 更新日時
        [DataMember(Name = "update_date")]
        public DateTime UpdateDate { get; set; }
    }
}
