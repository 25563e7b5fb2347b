/*
 * Reads and writes timer-template, timer-view and topics rows on a remote web endpoint built from
 * Url, naming the table and mode in path segments such as "table:t_topics/mode:select/". Each
 * request is posted as a form body "json=" followed by the JSON passed through EncryptJsonString,
 * and most replies are passed through DecryptJsonString. Every method retries up to five times,
 * keeping the last reply or exception text, and logs it through Log.Output if no attempt succeeds.
 * Write calls (update, insert, delete) count only a raw reply of "0" as success. Read calls turn a
 * non-empty reply into entities, logging and skipping rows whose required fields are missing or
 * fail to parse.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValriTia {
  public static partial class PhpAccess {
    /// <summary>
    /// Sends one timer template as an update, keyed by shop, content and youbi ID. Nothing is
    /// returned, so a caller cannot tell success from failure; failures only reach the error log.
    /// </summary>
    public static void UpdateTimerTemplate(TimerTemplateEntity prmTimerTemplate) {
      bool ret = false;
      string recv = "";
      string json = "";
      // Up to five attempts; the loop exits early only on a "0" reply, so an exception or any
      // other reply leads to another try.
      for(int cnt=0; cnt<5; cnt++) {
        // The body is rebuilt on every attempt; it comes out the same each time because
        // prmTimerTemplate is not changed here.
        var ser = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(TimerTemplateEntity));
        using(var ms = new System.IO.MemoryStream()) {
          ser.WriteObject(ms,prmTimerTemplate);
          json = System.Text.Encoding.UTF8.GetString(ms.ToArray());
        }
        // The serializer's own DateTime text is rewritten by ConvertDateFormat before the JSON is
        // wrapped and sent.
        json = ConvertDateFormat(json);
        // Example: ShopID 12, ContentID "c1", YoubiID "1" gives
        // [{"key":{"shop_id":"12","content_id":"c1","youbi_id":"1"},"json":{...entity...}}], where
        // "key" picks the row and "json" carries the new values.
        json = "[{\"key\":{" +
          "\"shop_id\":\"" + prmTimerTemplate.ShopID.ToString() + "\"," +
          "\"content_id\":\"" + prmTimerTemplate.ContentID + "\"," +
          "\"youbi_id\":\"" + prmTimerTemplate.YoubiID + "\"" +
          "},\"json\":" + json + "}]";
        using (var wc = GetWebClient()) {
          // The payload travels as a form field, so the header declares URL-encoded form data even
          // though the field value is JSON.
          wc.Headers.Add("Content-Type", @"application/x-www-form-urlencoded");
          try {
            // The reply is compared without DecryptJsonString, so the endpoint's plain status text
            // decides success.
            recv = wc.UploadString(Url + "table:t_timer_template/mode:update/", "json="+EncryptJsonString(json));
          } catch(Exception ex) {
            // The exception text replaces recv so that, if all five attempts fail, the log shows
            // the last error instead of a reply.
            recv = System.Convert.ToString(ex);
            continue;
          }
        }
        // Any reply other than exactly "0", for example "1" or an error page, counts as a failure
        // and is retried.
        if(recv == "0") {
          ret = true;
          break;
        }
      }
      // Reached with ret false only after five failed attempts; the last JSON and reply or
      // exception text are logged together.
      if(ret == false) {
        Log.Output(Log.LogKindError, "更新失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + recv, false);
      }
    }
    /// <summary>
    /// Deletes by shop_id alone, so every timer template row of that shop is targeted. Returns true
    /// once a try gets "0", or false after five failed tries, which are also logged.
    /// </summary>
    public static bool DeleteTimerTemplate(long prmShopId) {
      bool ret = false;
      string recv = "";
      string json = "";
      for(int cnt=0; cnt<5; cnt++) {
        // Example: prmShopId 12 gives [{"json":{"shop_id":"12"}}].
        json = "[{\"json\":{" +
          "\"shop_id\":\"" + prmShopId.ToString() + "\"" +
          "}}]";
        using (var wc = GetWebClient()) {
          wc.Headers.Add("Content-Type", @"application/x-www-form-urlencoded");
          try {
            recv = wc.UploadString(Url + "table:t_timer_template/mode:delete/", "json="+EncryptJsonString(json));
          } catch(Exception ex) {
            recv = System.Convert.ToString(ex);
            continue;
          }
        }
        if(recv == "0") {
          ret = true;
          break;
        }
      }
      if(ret == false) {
        Log.Output(Log.LogKindError, "削除失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + recv, false);
      }
      return ret;
    }
    /// <summary>
    /// Fetches every row of the v_timer view and maps each to a ViewTimerEntity. Returns the rows
    /// that passed validation; on total failure the list is empty and the last reply or exception
    /// text is logged.
    /// </summary>
    public static List<ViewTimerEntity> FindViewTimer() {
      bool ret = false;
      string recv = "";
      List<ViewTimerEntity> ls = new List<ViewTimerEntity>();
      for(int cnt=0; cnt<5; cnt++) {
        using (var wc = GetWebClient()) {
          try {
            // The find mode takes an empty form value, so no JSON is encrypted; only the reply is
            // decrypted.
            recv = wc.UploadString(Url + "table:v_timer/mode:find/", "json=");
            recv = DecryptJsonString(recv);
          } catch(Exception ex) {
            recv = System.Convert.ToString(ex);
            continue;
          }
        }
        // An empty decrypted reply is treated like a failure: neither break nor continue is hit,
        // so the loop simply moves on to the next attempt.
        if(recv != "") {
          var jsonS = new System.Web.Script.Serialization.JavaScriptSerializer();
          // Each array element becomes a key/value dictionary, so each field is looked up by its
          // column name.
          var dic = jsonS.Deserialize<List<Dictionary<string, object>>>(recv);
          if(dic.Count > 0) {
            foreach(var elem in dic) {
              // Every listed key must be present in each row. A JSON null becomes a null string,
              // which the IsNullOrEmpty checks below treat the same as an empty value.
              string shopId = (string)elem["shop_id"];
              string time = (string)elem["time"];
              string contentId = (string)elem["content_id"];
              string sub_content_id = (string)elem["sub_content_id"];
              string templateId = (string)elem["template_id"];
              string shopName = (string)elem["shop_name"];
              string login_id = (string)elem["login_id"];
              string login_password = (string)elem["login_password"];
              string login_id_tabelog = (string)elem["login_id_tabelog"];
              string login_password_tabelog = (string)elem["login_password_tabelog"];
              string login_id_hotpepper = (string)elem["login_id_hotpepper"];
              string login_password_hotpepper = (string)elem["login_password_hotpepper"];
              string login_id_hitosara = (string)elem["login_id_hitosara"];
              string login_password_hitosara = (string)elem["login_password_hitosara"];
              string server_id = (string)elem["server_id"];
              string kuuseki_id = (string)elem["kuuseki_id"];
              string youbi_id = (string)elem["youbi_id"];
              // Collects one line per field problem; a non-empty builder at the end means the row
              // is dropped.
              System.Text.StringBuilder sb = new System.Text.StringBuilder();
              ViewTimerEntity data = new ViewTimerEntity();
              // shop_id is required and must parse as a long: "12" sets ShopID 12, "12a" and ""
              // both mark the row as bad.
              if(!string.IsNullOrEmpty(shopId)) {
                long shopIdNum = 0;
                if(long.TryParse(shopId, out shopIdNum)) {
                  data.ShopID = shopIdNum;
                } else {
                  sb.Append("shop_idエラー[" + shopId + "]" + "\r\n");
                }
              } else {
                sb.Append("shop_idが空です" + "\r\n");
              }
              // time, sub_content_id, the shop name and all login fields are copied unchecked, so
              // an empty value is passed on as it is.
              data.Time = time;
              // content_id is required, but it is kept as a string without any format check.
              if(!string.IsNullOrEmpty(contentId)) {
                data.ContentID = contentId;
              } else {
                sb.Append("content_idが空です" + "\r\n");
              }
              data.SubContentID = sub_content_id;
              // template_id is optional: when empty, TemplateID keeps the entity default, and only
              // a non-numeric value rejects the row.
              if(!string.IsNullOrEmpty(templateId)) {
                int templateIdNum = 0;
                if(int.TryParse(templateId, out templateIdNum)) {
                  data.TemplateID = templateIdNum;
                } else {
                  sb.Append("template_idエラー[" + templateId + "]" + "\r\n");
                }
              }
              data.ShopName = shopName;
              data.LoginID = login_id;
              data.LoginPassword = login_password;
              data.LoginIDTabelog = login_id_tabelog;
              data.LoginPasswordTabelog = login_password_tabelog;
              data.LoginIDHotpepper = login_id_hotpepper;
              data.LoginPasswordHotpepper = login_password_hotpepper;
              data.LoginIDHitosara = login_id_hitosara;
              data.LoginPasswordHitosara = login_password_hitosara;
              // server_id follows the same rule as template_id: optional, but it must parse as an
              // int when present.
              if(!string.IsNullOrEmpty(server_id)) {
                int serverIdNum = 0;
                if(int.TryParse(server_id, out serverIdNum)) {
                  data.ServerID = serverIdNum;
                } else {
                  sb.Append("server_idエラー[" + server_id + "]" + "\r\n");
                }
              }
              data.KuusekiId = kuuseki_id;
              data.YoubiID = youbi_id;
              // A bad row is logged with all of its errors and left out; the other rows of the
              // same reply are still added.
              if(!string.IsNullOrEmpty(sb.ToString())) {
                Log.Output(Log.LogKindError, "データエラー", sb.ToString(), false);
              } else {
                ls.Add(data);
              }
            } // foreach(var elem in dic)
          }
          // A parsed reply counts as success even with zero rows or with every row skipped, so no
          // retry or "全件取得失敗" log follows.
          ret = true;
          break;
        }
      }
      if(ret == false) {
        Log.Output(Log.LogKindError, "全件取得失敗", recv, false);
      }
      return ls;
    }
    /// <summary>
    /// Fetches the v_timer rows that match a time, server and youbi ID. The three arguments are put
    /// into the request JSON as they are given, and the matching rows are returned.
    /// </summary>
    public static List<ViewTimerEntity> SelectViewTimer(string prmTime, string prmServerId, string prmYoubiId) {
      bool ret = false;
      string recv = "";
      string json = "";
      List<ViewTimerEntity> ls = new List<ViewTimerEntity>();
      for(int cnt=0; cnt<5; cnt++) {
        // Example: prmTime "10:00", prmServerId "3", prmYoubiId "1" gives
        // [{"json":{"time":"10:00","server_id":"3","youbi_id":"1"}}].
        json = "[{\"json\":{" +
          "\"time\":\"" + prmTime + "\"," +
          "\"server_id\":\"" + prmServerId + "\"," +
          "\"youbi_id\":\"" + prmYoubiId + "\"" +
          "}}]";
        using (var wc = GetWebClient()) {
          wc.Headers.Add("Content-Type", @"application/x-www-form-urlencoded");
          try {
            recv = wc.UploadString(Url + "table:v_timer/mode:select/", "json="+EncryptJsonString(json));
            recv = DecryptJsonString(recv);          
          } catch(Exception ex) {
            recv = System.Convert.ToString(ex);
            continue;
          }
        }
        if(recv != "") {
          var jsonS = new System.Web.Script.Serialization.JavaScriptSerializer();
          var dic = jsonS.Deserialize<List<Dictionary<string, object>>>(recv);
          if(dic.Count > 0) {
            foreach(var elem in dic) {
              string shopId = (string)elem["shop_id"];
              string time = (string)elem["time"];
              string contentId = (string)elem["content_id"];
              string sub_content_id = (string)elem["sub_content_id"];
              string templateId = (string)elem["template_id"];
              string shopName = (string)elem["shop_name"];
              string login_id = (string)elem["login_id"];
              string login_password = (string)elem["login_password"];
              string login_id_tabelog = (string)elem["login_id_tabelog"];
              string login_password_tabelog = (string)elem["login_password_tabelog"];
              string login_id_hotpepper = (string)elem["login_id_hotpepper"];
              string login_password_hotpepper = (string)elem["login_password_hotpepper"];
              string login_id_hitosara = (string)elem["login_id_hitosara"];
              string login_password_hitosara = (string)elem["login_password_hitosara"];
              // server_id and youbi_id come from the arguments, not from the reply, so every row
              // gets the same values. With prmServerId "3", each row gets ServerID 3; with "abc",
              // each row is logged and skipped.
              string server_id = prmServerId;
              string kuuseki_id = (string)elem["kuuseki_id"];
              string youbi_id = prmYoubiId;
              System.Text.StringBuilder sb = new System.Text.StringBuilder();
              ViewTimerEntity data = new ViewTimerEntity();
              if(!string.IsNullOrEmpty(shopId)) {
                long shopIdNum = 0;
                if(long.TryParse(shopId, out shopIdNum)) {
                  data.ShopID = shopIdNum;
                } else {
                  sb.Append("shop_idエラー[" + shopId + "]" + "\r\n");
                }
              } else {
                sb.Append("shop_idが空です" + "\r\n");
              }
              data.Time = time;
              if(!string.IsNullOrEmpty(contentId)) {
                data.ContentID = contentId;
              } else {
                sb.Append("content_idが空です" + "\r\n");
              }
              data.SubContentID = sub_content_id;
              if(!string.IsNullOrEmpty(templateId)) {
                int templateIdNum = 0;
                if(int.TryParse(templateId, out templateIdNum)) {
                  data.TemplateID = templateIdNum;
                } else {
                  sb.Append("template_idエラー[" + templateId + "]" + "\r\n");
                }
              }
              data.ShopName = shopName;
              data.LoginID = login_id;
              data.LoginPassword = login_password;
              data.LoginIDTabelog = login_id_tabelog;
              data.LoginPasswordTabelog = login_password_tabelog;
              data.LoginIDHotpepper = login_id_hotpepper;
              data.LoginPasswordHotpepper = login_password_hotpepper;
              data.LoginIDHitosara = login_id_hitosara;
              data.LoginPasswordHitosara = login_password_hitosara;
              if(!string.IsNullOrEmpty(server_id)) {
                int serverIdNum = 0;
                if(int.TryParse(server_id, out serverIdNum)) {
                  data.ServerID = serverIdNum;
                } else {
                  sb.Append("server_idエラー[" + server_id + "]" + "\r\n");
                }
              }
              data.KuusekiId = kuuseki_id;
              // Unlike FindViewTimer, youbi ID is required here; an empty prmYoubiId therefore
              // rejects every returned row.
              if(!string.IsNullOrEmpty(youbi_id)) {
                data.YoubiID = youbi_id;
              } else {
                sb.Append("youbiIdエラー[" + youbi_id + "]" + "\r\n");
              }
              if(!string.IsNullOrEmpty(sb.ToString())) {
                Log.Output(Log.LogKindError, "データエラー", sb.ToString(), false);
              } else {
                ls.Add(data);
              }
            }
          }
          // As in FindViewTimer, any non-empty reply ends the retries, whatever number of rows was
          // kept.
          ret = true;
          break;
        }
      }
      if(ret == false) {
        Log.Output(Log.LogKindError, "取得失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + recv, false);
      }
      return ls;
    }
    /// <summary>
    /// Reads the whole t_topics table page by page, retrying each page up to five times, and joins
    /// the valid rows from all pages into one list.
    /// </summary>
    public static List<TopicsEntity> FindTopics() {
      bool ret = false;
      string recv = "";
      List<TopicsEntity> ls = new List<TopicsEntity>();
      // Requests at most 25 pages of 10000 rows each, so at most 250000 rows are read even if the
      // endpoint never signals the end.
      for(int page=1; page<=25; page++) {
        int cnt=0;
        // cnt is declared outside the loop so that the check after it can tell whether all five
        // attempts of this page failed.
        for(; cnt<5; cnt++) {
          using (var wc = GetWebClient()) {
            try {
              recv = wc.UploadString(Url + "table:t_topics/mode:find/limit:10000/page:" + page + "/", "json=");
              // The end-of-pages code is compared against the raw reply, before decryption, and
              // the loop exits leaving it undecrypted in recv.
              if(recv == CommonDefine.AccessReturnCode_PageOver) {
                break;
              }
              recv = DecryptJsonString(recv);
              // A decrypted reply, even an empty one, ends the retries for this page; the checks
              // below then inspect it.
              break;
            } catch(Exception ex) {
              recv = System.Convert.ToString(ex);
              continue;
            }
          }
        }
        // After five failed tries paging stops, the exception text is logged below and the rows
        // read so far are returned.
        if(cnt == 5) {
          ret = false;
          break;
        }
        if(recv != "") {
          // Example: page 1 returns rows and page 2 returns the page-over code, so paging stops
          // here with ret true and the page 1 rows are returned.
          if(recv == CommonDefine.AccessReturnCode_PageOver) {
            ret = true;
            break;
          }
          var jsonS = new System.Web.Script.Serialization.JavaScriptSerializer();
          var dic = jsonS.Deserialize<List<Dictionary<string, object>>>(recv);
          // This is set by any page that reaches parsing. A later page that fails all five tries
          // sets it back to false.
          ret = true;
          // An empty decrypted page adds nothing, and paging still goes on to the next page.
          if(dic.Count > 0) {
            foreach(var elem in dic) {
              string shopId = (string)elem["shop_id"];
              string sub_content_id = (string)elem["sub_content_id"];
              string templateId = (string)elem["template_id"];
              string templateName = (string)elem["template_name"];
              string topics = (string)elem["topics"];
              string termId = (string)elem["term_id"];
              string registDate = (string)elem["regist_date"];
              string updateDate = (string)elem["update_date"];
      
              var sb = new System.Text.StringBuilder();
              TopicsEntity data = new TopicsEntity();
              if(!string.IsNullOrEmpty(shopId)) {
                long shopIdNum = 0;
                if(long.TryParse(shopId, out shopIdNum)) {
                  data.ShopID = shopIdNum;
                } else {
                  sb.Append("shop_idエラー[" + shopId + "]" + "\r\n");
                }
              } else {
                sb.Append("shop_idが空です" + "\r\n");
              }
              // Unlike the view readers, a topics row needs sub_content_id and template_id as well
              // as shop_id.
              if(!string.IsNullOrEmpty(sub_content_id)) {
                data.SubContentID = sub_content_id;
              } else {
                sb.Append("sub_content_idが空です" + "\r\n");
              }
              if(!string.IsNullOrEmpty(templateId)) {
                int templateIdNum = 0;
                if(int.TryParse(templateId, out templateIdNum)) {
                  data.TemplateID = templateIdNum;
                } else {
                  sb.Append("template_idエラー[" + templateId + "]" + "\r\n");
                }
              } else {
                sb.Append("template_idが空です" + "\r\n");
              }
              data.TemplateName = templateName;
              // The topic text is HTML-entity-decoded and then trimmed, so " a &amp; b " is stored
              // as "a & b".
              data.TopicsContent = System.Web.HttpUtility.HtmlDecode(topics).Trim();
              data.TermID = termId;
              // Both dates are optional: an empty value leaves the entity's own value, and only
              // text that DateTime.TryParse rejects marks the row as bad.
              if(!string.IsNullOrEmpty(registDate)) {
                DateTime registDateDt = CommonDefine.NullDate;
                if(DateTime.TryParse(registDate, out registDateDt)) {
                  data.RegistDate = registDateDt;
                } else {
                  sb.Append("regist_dateエラー[" + registDate + "]" + "\r\n");
                }
              }
              if(!string.IsNullOrEmpty(updateDate)) {
                DateTime updateDateDt = CommonDefine.NullDate;
                if(DateTime.TryParse(updateDate, out updateDateDt)) {
                  data.UpdateDate = updateDateDt;
                } else {
                  sb.Append("update_dateエラー[" + updateDate + "]" + "\r\n");
                }
              }
              if(!string.IsNullOrEmpty(sb.ToString())) {
                // The row's identifying values are added to the error text so the skipped row can
                // be found in the log.
                sb.Append("ShopID[" + shopId + "]SubContentID[" + sub_content_id + "]TemplateID[" + templateId + "]データをスキップします");
                Log.Output(Log.LogKindError, "データエラー", sb.ToString(), false);
              } else {
                ls.Add(data);
              }
            }
          }
        }
      }
      // Only logged when no page was parsed and no end-of-pages code was seen, or when a later
      // page failed all five tries.
      if(ret == false) {
        Log.Output(Log.LogKindError, "全件取得失敗", recv, false);
      }
      return ls;
    }
    /// <summary>
    /// Fetches all topics of one shop with a single select request and applies the same row checks
    /// as FindTopics; the valid rows are returned.
    /// </summary>
    public static List<TopicsEntity> SelectTopics(long prmShopId) {
      bool ret = false;
      string recv = "";
      string json = "";
      List<TopicsEntity> ls = new List<TopicsEntity>();
      for(int cnt=0; cnt<5; cnt++) {
        json = "[{\"json\":{" +
          "\"shop_id\":\"" + prmShopId.ToString() + "\"" +
          "}}]";
        using (var wc = GetWebClient()) {
          wc.Headers.Add("Content-Type", @"application/x-www-form-urlencoded");
          try {
            recv = wc.UploadString(Url + "table:t_topics/mode:select/", "json="+EncryptJsonString(json));
            recv = DecryptJsonString(recv);
          } catch(Exception ex) {
            recv = System.Convert.ToString(ex);
            continue;
          }
        }
        if(recv != "") {
          var jsonS = new System.Web.Script.Serialization.JavaScriptSerializer();
          var dic = jsonS.Deserialize<List<Dictionary<string, object>>>(recv);
          if(dic.Count > 0) {
            foreach(var elem in dic) {
              string shopId = (string)elem["shop_id"];
              string sub_content_id = (string)elem["sub_content_id"];
              string templateId = (string)elem["template_id"];
              string templateName = (string)elem["template_name"];
              string topics = (string)elem["topics"];
              string termId = (string)elem["term_id"];
              string registDate = (string)elem["regist_date"];
              string updateDate = (string)elem["update_date"];
              System.Text.StringBuilder sb = new System.Text.StringBuilder();
              TopicsEntity data = new TopicsEntity();
              if(!string.IsNullOrEmpty(shopId)) {
                long shopIdNum = 0;
                if(long.TryParse(shopId, out shopIdNum)) {
                  data.ShopID = shopIdNum;
                } else {
                  sb.Append("shop_idエラー[" + shopId + "]" + "\r\n");
                }
              } else {
                sb.Append("shop_idが空です" + "\r\n");
              }
              if(!string.IsNullOrEmpty(sub_content_id)) {
                data.SubContentID = sub_content_id;
              } else {
                sb.Append("sub_content_idが空です" + "\r\n");
              }
              if(!string.IsNullOrEmpty(templateId)) {
                int templateIdNum = 0;
                if(int.TryParse(templateId, out templateIdNum)) {
                  data.TemplateID = templateIdNum;
                } else {
                  sb.Append("template_idエラー[" + templateId + "]" + "\r\n");
                }
              } else {
                sb.Append("template_idが空です" + "\r\n");
              }
              data.TemplateName = templateName;
              data.TopicsContent = System.Web.HttpUtility.HtmlDecode(topics).Trim();
              data.TermID = termId;
              if(!string.IsNullOrEmpty(registDate)) {
                DateTime registDateDt = CommonDefine.NullDate;
                if(DateTime.TryParse(registDate, out registDateDt)) {
                  data.RegistDate = registDateDt;
                } else {
                  sb.Append("regist_dateエラー[" + registDate + "]" + "\r\n");
                }
              }
              if(!string.IsNullOrEmpty(updateDate)) {
                DateTime updateDateDt = CommonDefine.NullDate;
                if(DateTime.TryParse(updateDate, out updateDateDt)) {
                  data.UpdateDate = updateDateDt;
                } else {
                  sb.Append("update_dateエラー[" + updateDate + "]" + "\r\n");
                }
              }
              if(!string.IsNullOrEmpty(sb.ToString())) {
                sb.Append("ShopID[" + shopId + "]SubContentID[" + sub_content_id + "]TemplateID[" + templateId + "]データをスキップします");
                Log.Output(Log.LogKindError, "データエラー", sb.ToString(), false);
              } else {
                ls.Add(data);
              }
            }
          }
          ret = true;
          break;
        }
      }
      if(ret == false) {
        Log.Output(Log.LogKindError, "取得失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + recv, false);
      }
      return ls;
    }
    /// <summary>
    /// Looks up one topic by shop, sub content and template ID. If no valid row comes back, it
    /// returns a new empty TopicsEntity, so the caller has to check its fields to tell "not found"
    /// from a match.
    /// </summary>
    public static TopicsEntity SelectTopics(long prmShopId, string prmSubContentId, int prmTemplateId) {
      bool ret = false;
      string recv = "";
      string json = "";
      // This default is returned as it is when every try fails, when the reply has no rows, or
      // when every row fails validation.
      var data = new TopicsEntity();
      for(int cnt=0; cnt<5; cnt++) {
        // Example: 12, "s1", 5 gives
        // [{"json":{"shop_id":"12","sub_content_id":"s1","template_id":"5"}}].
        json = "[{\"json\":{" +
          "\"shop_id\":\"" + prmShopId.ToString() + "\"," +
          "\"sub_content_id\":\"" + prmSubContentId + "\"," +
          "\"template_id\":\"" + prmTemplateId.ToString() + "\"" +
          "}}]";
        using (var wc = GetWebClient()) {
          wc.Headers.Add("Content-Type", @"application/x-www-form-urlencoded");
          try {
            recv = wc.UploadString(Url + "table:t_topics/mode:select/", "json="+EncryptJsonString(json));
            recv = DecryptJsonString(recv);
          } catch(Exception ex) {
            recv = System.Convert.ToString(ex);
            continue;
          }
        }
        if(recv != "") {
          var jsonS = new System.Web.Script.Serialization.JavaScriptSerializer();
          var dic = jsonS.Deserialize<List<Dictionary<string, object>>>(recv);
          if(dic.Count > 0) {
            foreach(var elem in dic) {
              string shopId = (string)elem["shop_id"];
              string sub_content_id = (string)elem["sub_content_id"];
              string templateId = (string)elem["template_id"];
              string templateName = (string)elem["template_name"];
              string topics = (string)elem["topics"];
              string termId = (string)elem["term_id"];
              string registDate = (string)elem["regist_date"];
              string updateDate = (string)elem["update_date"];
              System.Text.StringBuilder sb = new System.Text.StringBuilder();
              TopicsEntity topic = new TopicsEntity();
              if(!string.IsNullOrEmpty(shopId)) {
                long shopIdNum = 0;
                if(long.TryParse(shopId, out shopIdNum)) {
                  topic.ShopID = shopIdNum;
                } else {
                  sb.Append("shop_idエラー[" + shopId + "]" + "\r\n");
                }
              } else {
                sb.Append("shop_idが空です" + "\r\n");
              }
              if(!string.IsNullOrEmpty(sub_content_id)) {
                topic.SubContentID = sub_content_id;
              } else {
                sb.Append("sub_content_idが空です" + "\r\n");
              }
              if(!string.IsNullOrEmpty(templateId)) {
                int templateIdNum = 0;
                if(int.TryParse(templateId, out templateIdNum)) {
                  topic.TemplateID = templateIdNum;
                } else {
                  sb.Append("template_idエラー[" + templateId + "]" + "\r\n");
                }
              } else {
                sb.Append("template_idが空です" + "\r\n");
              }
              topic.TemplateName = templateName;
              topic.TopicsContent = System.Web.HttpUtility.HtmlDecode(topics).Trim();
              topic.TermID = termId;
              if(!string.IsNullOrEmpty(registDate)) {
                DateTime registDateDt = CommonDefine.NullDate;
                if(DateTime.TryParse(registDate, out registDateDt)) {
                  topic.RegistDate = registDateDt;
                } else {
                  sb.Append("regist_dateエラー[" + registDate + "]" + "\r\n");
                }
              }
              if(!string.IsNullOrEmpty(updateDate)) {
                DateTime updateDateDt = CommonDefine.NullDate;
                if(DateTime.TryParse(updateDate, out updateDateDt)) {
                  topic.UpdateDate = updateDateDt;
                } else {
                  sb.Append("update_dateエラー[" + updateDate + "]" + "\r\n");
                }
              }
              if(!string.IsNullOrEmpty(sb.ToString())) {
                sb.Append("ShopID[" + shopId + "]SubContentID[" + sub_content_id + "]TemplateID[" + templateId + "]データをスキップします");
                Log.Output(Log.LogKindError, "データエラー", sb.ToString(), false);
              } else {
                // The first valid row wins, and the break leaves the row loop at once, so any
                // later matching rows are ignored.
                data = topic;
                break;
              }
            }
          }
          // As in the other readers, any non-empty reply stops the retries, whether or not a row
          // was accepted.
          ret = true;
          break;
        }
      }
      if(ret == false) {
        Log.Output(Log.LogKindError, "取得失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + recv, false);
      }
      return data;
    }
    /// <summary>
    /// Fetches topics for many shop/sub content/template combinations in one select_multi request.
    /// Unlike the other readers, it maps the reply straight into TopicsEntity objects without the
    /// per-row field checks.
    /// </summary>
    public static List<TopicsEntity> SelectMultiTopics(List<TemplateRequestData> prmTemplateRequestData) {
      bool ret = false;
      string recv = "";
      string json = "";
      List<TopicsEntity> ls = new List<TopicsEntity>();
      for(int cnt=0; cnt<5; cnt++) {
        // The whole request list is serialized by Json.NET and placed under "json", giving
        // [{"json":[{...},{...}]}].
        json = "[{\"json\":" + Newtonsoft.Json.JsonConvert.SerializeObject(prmTemplateRequestData) + "}]";
        using (var wc = GetWebClient()) {
          wc.Headers.Add("Content-Type", @"application/x-www-form-urlencoded");
          try {
            recv = wc.UploadString(Url + "table:t_topics/mode:select_multi/", "json="+EncryptJsonString(json));
            recv = DecryptJsonString(recv);
          } catch(Exception ex) {
            recv = System.Convert.ToString(ex);
            continue;
          }
        }
        if(recv != "") {
          // The decrypted text goes through ConvertSafeJsonString before Json.NET maps it; field
          // names and types then depend on how TopicsEntity is mapped, and no row is skipped here.
          ls = Newtonsoft.Json.JsonConvert.DeserializeObject<List<TopicsEntity>>(ConvertSafeJsonString(recv));
          // Select is used only for its side effect: each entity has its template name
          // HTML-decoded and its topic text decoded and trimmed, in place, in the same way as the
          // other readers.
          ls = ls.Select(elem => {elem.TemplateName = System.Web.HttpUtility.HtmlDecode(elem.TemplateName);elem.TopicsContent = System.Web.HttpUtility.HtmlDecode(elem.TopicsContent).Trim(); return elem;}).ToList();
          ret = true;
          break;
        }
      }
      if(ret == false) {
        Log.Output(Log.LogKindError, "取得失敗(t_topics)", "json:\r\n" + json + "\r\nResponse:\r\n" + recv, false);
      }
      return ls;
    }
    /// <summary>
    /// Inserts one topic. As with the other writes, success is a raw "0" reply, the request is
    /// retried up to five times, and failure is only logged because nothing is returned.
    /// </summary>
    public static void InsertTopics(TopicsEntity prmTopics) {
      bool ret = false;
      string recv = "";
      string json = "";
      for(int cnt=0; cnt<5; cnt++) {
        var ser = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(TopicsEntity));
        using(var ms = new System.IO.MemoryStream()) {
          ser.WriteObject(ms,prmTopics);
          json = System.Text.Encoding.UTF8.GetString(ms.ToArray());
        }
        json = ConvertDateFormat(json);
        // Inserts carry no "key" object; the serialized entity alone is sent under "json".
        json = "[{\"json\":" + json + "}]";
        using (var wc = GetWebClient()) {
          wc.Headers.Add("Content-Type", @"application/x-www-form-urlencoded");
          try {
            recv = wc.UploadString(Url + "table:t_topics/mode:insert/", "json="+EncryptJsonString(json));
          } catch(Exception ex) {
            recv = System.Convert.ToString(ex);
            continue;
          }
        }
        if(recv == "0") {
          ret = true;
          break;
        }
      }
      if(ret == false) {
        Log.Output(Log.LogKindError, "挿入失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + recv, false);
      }
    }
    /// <summary>
    /// Updates one topic row, which is picked by the shop, sub content and template ID read from
    /// the same entity that supplies the new values.
    /// </summary>
    public static void UpdateTopics(TopicsEntity prmTopics) {
      bool ret = false;
      string recv = "";
      string json = "";
      for(int cnt=0; cnt<5; cnt++) {
        var ser = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(TopicsEntity));
        using(var ms = new System.IO.MemoryStream()) {
          ser.WriteObject(ms,prmTopics);
          json = System.Text.Encoding.UTF8.GetString(ms.ToArray());
        }
        json = ConvertDateFormat(json);
        // Example: ShopID 12, SubContentID "s1", TemplateID 5 gives a key of
        // {"shop_id":"12","sub_content_id":"s1","template_id":"5"} next to the serialized entity.
        json = "[{\"key\":{" +
          "\"shop_id\":\"" + prmTopics.ShopID.ToString() + "\"," +
          "\"sub_content_id\":\"" + prmTopics.SubContentID + "\"," +
          "\"template_id\":\"" + prmTopics.TemplateID.ToString() + "\"" +
          "},\"json\":" + json + "}]";
        using (var wc = GetWebClient()) {
          wc.Headers.Add("Content-Type", @"application/x-www-form-urlencoded");
          try {
            recv = wc.UploadString(Url + "table:t_topics/mode:update/", "json="+EncryptJsonString(json));
          } catch(Exception ex) {
            recv = System.Convert.ToString(ex);
            continue;
          }
        }
        if(recv == "0") {
          ret = true;
          break;
        }
      }
      if(ret == false) {
        Log.Output(Log.LogKindError, "更新失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + recv, false);
      }
    }
    /// <summary>
    /// Deletes by shop_id alone, which targets every topic row of that shop, and follows the same
    /// retry, "0" success and logging rules as DeleteTimerTemplate.
    /// </summary>
    public static bool DeleteTopics(long prmShopId) {
      bool ret = false;
      string recv = "";
      string json = "";
      for(int cnt=0; cnt<5; cnt++) {
        json = "[{\"json\":{" +
          "\"shop_id\":\"" + prmShopId.ToString() + "\"" +
          "}}]";
        using (var wc = GetWebClient()) {
          wc.Headers.Add("Content-Type", @"application/x-www-form-urlencoded");
          try {
            recv = wc.UploadString(Url + "table:t_topics/mode:delete/", "json="+EncryptJsonString(json));
          } catch(Exception ex) {
            recv = System.Convert.ToString(ex);
            continue;
          }
        }
        if(recv == "0") {
          ret = true;
          break;
        }
      }
      if(ret == false) {
        Log.Output(Log.LogKindError, "削除失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + recv, false);
      }
      // true only if some attempt got "0"; false means five attempts failed and the last reply or
      // exception text was logged.
      return ret;
    }
  }
}
