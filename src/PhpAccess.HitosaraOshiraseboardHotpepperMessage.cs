/*
 * Reads and writes rows of two remote tables, t_hitosara_oshiraseboard and t_hotpepper_message,
 * over HTTP through the shared PhpAccess helpers. Most calls build a JSON envelope, encrypt it
 * with EncryptJsonString and post it as the form field json to Url plus a table/mode path, trying
 * at most five times. Select replies are decrypted and turned into entities. Each entity field is
 * checked one by one, and rows with bad fields are logged and skipped. Write calls treat only the
 * reply "0" as success. Every method writes one error log when no attempt counts as a success.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Web.Script.Serialization;
using System.Web;
using System.Runtime.Serialization.Json;
using Newtonsoft.Json;

namespace ValriTia
{
	/// <summary>
	/// クラウドサーバへのアクセスを行うstaticクラスです
	/// </summary>
	public static partial class PhpAccess
	{
        #region 一時しのぎ お知らせボード
		/// <summary>
		/// SELECT文
		/// t_hitosara_oshiraseboardのSELECT文です
		/// </summary>
		/// <param name="prmShopId">店舗ID</param>
		/// <returns>HitosaraOshiraseboardEntity</returns>
		public static HitosaraOshiraseboardEntity SelectHitosaraOshiraseboard(long prmShopId, string prmSubContentId, int prmTemplateId)
		{
			// check records whether some attempt got a non-empty reply. The final error log
			// depends only on this flag, so it stays false when all five attempts throw or come
			// back empty.
			bool check = false;
			string result = "";
			string json = "";
			HitosaraOshiraseboardEntity entity = new HitosaraOshiraseboardEntity();

			// Each attempt opens a new client from GetWebClient. A thrown exception or an empty
			// decrypted reply moves on to the next attempt. Any non-empty reply ends the loop,
			// whatever its rows hold.
			for (var i = 0; i < 5; i++)
			{
				// The key values go in as JSON strings, inside an array with one object whose json
				// member holds them. For example, shop 12, sub content "a" and template 3 give
				// [{"json":{"shop_id":"12","sub_content_id":"a","template_id":"3"}}].
				json = "[{\"json\":{\"shop_id\":\"" + prmShopId.ToString() + "\",\"sub_content_id\":\"" + prmSubContentId + "\",\"template_id\":\"" + prmTemplateId.ToString() + "\"}}]";

				var web = GetWebClient();
				// The body is posted as a form field named json, so this header matches the
				// "json=" prefix used in the upload below.
				web.Headers.Add("Content-Type", "application/x-www-form-urlencoded");

				try
				{
					// Table and mode are sent as path segments after Url, and the encrypted
					// envelope is the form value. The reply is decrypted inside the same try, so a
					// decryption exception also leads to another attempt.
					result = web.UploadString(Url + "table:t_hitosara_oshiraseboard/mode:select/", "json=" + PhpAccess.EncryptJsonString(json));

					result = DecryptJsonString(result);

				}
				catch (Exception ex)
				{
					// The exception text is kept in result so that, if every attempt fails, the
					// final log shows the last error next to the request JSON.
					result = ex.ToString();

					continue;
				}
				finally
				{
					// The finally block also runs when the catch does continue, so the client is
					// disposed on every attempt.
					web.Dispose();
				}

				// An empty decrypted reply skips parsing and leaves check false, which leads to
				// another attempt.
				if (result != "")
				{
					var jsonSerializer = new JavaScriptSerializer();

					// Deserialization runs outside the try block. An exception here is not caught
					// by the retry logic and goes to the caller.
					List<Dictionary<string, Object>> dynamicJson = jsonSerializer.Deserialize<List<Dictionary<string, Object>>>(result);

					if (dynamicJson.Count > 0)
					{
						foreach (Dictionary<string, Object> jsonElem in dynamicJson)
						{
							// Each field is read by indexer and cast to string. The reply has to
							// contain every one of these keys with string or null values, or the
							// indexer or the cast throws.
							string strShopId = (string)jsonElem["shop_id"];
							string strSubContentId = (string)jsonElem["sub_content_id"];
							string strTemplateId = (string)jsonElem["template_id"];
							string strTemplateName = (string)jsonElem["template_name"];
							string strTitle = (string)jsonElem["title"];
							string strPr = (string)jsonElem["pr"];
							string strLinkUrl = (string)jsonElem["link_url"];
							string strKikanShiteiFlg = (string)jsonElem["kikan_shitei_flg"];
							string strDaySpan = (string)jsonElem["dayspan"];
							string strStartDate = (string)jsonElem["start_date"];
							string strEndDate = (string)jsonElem["end_date"];
							string strRegistDate = (string)jsonElem["regist_date"];
							string strUpdateDate = (string)jsonElem["update_date"];

							StringBuilder errList = new StringBuilder();

							HitosaraOshiraseboardEntity tmpEntity = new HitosaraOshiraseboardEntity();

							// ShopID, SubContentID and TemplateID must be present and parse. Any
							// failure adds a line to errList, and that later marks the whole row
							// as invalid.
							if (!String.IsNullOrEmpty(strShopId))
							{
								long shopId = 0;
								if (long.TryParse(strShopId, out shopId))
								{
									tmpEntity.ShopID = shopId;
								}
								else
								{
									errList.Append("shop_idエラー[" + strShopId + "]" + Environment.NewLine);
								}
							}
							else
							{
								errList.Append("shop_idが空です" + Environment.NewLine);
							}

							if (!String.IsNullOrEmpty(strSubContentId))
							{
								tmpEntity.SubContentID = strSubContentId;
							}
							else
							{
								errList.Append("sub_content_idが空です" + Environment.NewLine);
							}

							if (!String.IsNullOrEmpty(strTemplateId))
							{
								int templateId = 0;
								if (int.TryParse(strTemplateId, out templateId))
								{
									tmpEntity.TemplateID = templateId;
								}
								else
								{
									errList.Append("template_idエラー[" + strTemplateId + "]" + Environment.NewLine);
								}
							}
							else
							{
								errList.Append("template_idが空です" + Environment.NewLine);
							}
							tmpEntity.TemplateName = strTemplateName;
							tmpEntity.HitosaraOshiraseboardTitle = HttpUtility.HtmlDecode(strTitle);
							tmpEntity.HitosaraOshiraseboardPr = HttpUtility.HtmlDecode(strPr);
							tmpEntity.HitosaraOshiraseboardLinkUrl = HttpUtility.HtmlDecode(strLinkUrl);
							tmpEntity.HitosaraOshiraseboardKikanShiteiFlg = HttpUtility.HtmlDecode(strKikanShiteiFlg);
							// A dayspan that is present but doesn't parse silently becomes 0. No
							// error is added, unlike the key fields.
							if (!String.IsNullOrEmpty(strDaySpan))
							{
								int daySpan = 0;
								int.TryParse(strDaySpan, out daySpan);
								tmpEntity.HitosaraOshiraseboardDaySpan = daySpan;
							}

							// A start date that doesn't parse is an error unless it equals
							// CommonDefine.NullDate_String. That sentinel is accepted quietly, and
							// the entity keeps its default start date. End date works the same
							// way.
							if (!String.IsNullOrEmpty(strStartDate))
							{
								DateTime startDate = CommonDefine.NullDate;
								if (DateTime.TryParse(strStartDate, out startDate))
								{
									tmpEntity.HitosaraOshiraseboardStartDate = startDate;
								}
								else if (strStartDate != CommonDefine.NullDate_String)
								{
									errList.Append("start_dateエラー[" + strStartDate + "]" + Environment.NewLine);
								}
							}
							if (!String.IsNullOrEmpty(strEndDate))
							{
								DateTime endDate = CommonDefine.NullDate;
								if (DateTime.TryParse(strEndDate, out endDate))
								{
									tmpEntity.HitosaraOshiraseboardEndDate = endDate;
								}
								else if (strEndDate != CommonDefine.NullDate_String)
								{
									errList.Append("end_dateエラー[" + strEndDate + "]" + Environment.NewLine);
								}
							}

							// Registration and update dates have no sentinel exception. Any text
							// that is present but unparsable marks the row as invalid.
							if (!String.IsNullOrEmpty(strRegistDate))
							{
								DateTime registDate = CommonDefine.NullDate;
								if (DateTime.TryParse(strRegistDate, out registDate))
								{
									tmpEntity.RegistDate = registDate;
								}
								else
								{
									errList.Append("regist_dateエラー[" + strRegistDate + "]" + Environment.NewLine);
								}
							}

							if (!String.IsNullOrEmpty(strUpdateDate))
							{
								DateTime updateDate = CommonDefine.NullDate;
								if (DateTime.TryParse(strUpdateDate, out updateDate))
								{
									tmpEntity.UpdateDate = updateDate;
								}
								else
								{
									errList.Append("update_dateエラー[" + strUpdateDate + "]" + Environment.NewLine);
								}
							}
							// The first row with no errors becomes the result and stops the scan.
							// For rows [bad, good1, good2], the bad row is logged and skipped,
							// good1 is returned, and good2 is never read.
							if (!String.IsNullOrEmpty(errList.ToString()))
							{
								errList.Append("ShopID[" + strShopId + "]SubContentID[" + strSubContentId + "]TemplateID[" + strTemplateId + "]データをスキップします");

								Log.Output(Log.LogKindError, "データエラー", errList.ToString(), false);

								continue;
							}
							else
							{
								entity = tmpEntity;
								break;
							}
						}
					}

					// Any non-empty reply is a success, even when every row was skipped. The
					// caller then gets the empty entity created at the start, not a logged
					// failure.
					check = true;

					break;
				}
			}

			if (!check)
			{
				// Written only when no attempt counted as a success. It holds the last request
				// JSON and the last reply or exception text.
				Log.Output(Log.LogKindError, "取得失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + result, false);
			}

			return entity;
        }




		/// <summary>
		/// SELECT_MULTI文
		/// t_hitosara_oshiraseboardのSELECT_MULTI文です
		/// </summary>
		/// <returns>List(HitosaraOshiraseboardEntity)</returns>
		public static List<HitosaraOshiraseboardEntity> SelectMultiHitosaraOshiraseboard(List<TemplateRequestData> prmTemplateRequestData)
		{
			// Sends the whole request list in one call. On failure the empty list created here is
			// returned.
			bool check = false;
			string result = "";
			string json = "";
			List<HitosaraOshiraseboardEntity> list = new List<HitosaraOshiraseboardEntity>();

			for (var i = 0; i < 5; i++)
			{
				// The TemplateRequestData list is serialized by Newtonsoft and becomes the json
				// member. The server receives an array of request objects, not a single key.
				json = "[{\"json\":" + JsonConvert.SerializeObject(prmTemplateRequestData) + "}]";
				var web = GetWebClient();
				web.Headers.Add("Content-Type", "application/x-www-form-urlencoded");

				try
				{
					result = web.UploadString(Url + "table:t_hitosara_oshiraseboard/mode:select_multi/", "json=" + PhpAccess.EncryptJsonString(json));

					result = DecryptJsonString(result);
				}
				catch (Exception ex)
				{
					result = ex.ToString();
					continue;
				}

				finally
				{
					web.Dispose();
				}

				if (result != "")
				{
					// The decrypted reply goes through ConvertSafeJsonString before Newtonsoft
					// maps it straight onto the entity type. Unlike the single select, no
					// field-by-field check is done or logged here.
					list = JsonConvert.DeserializeObject<List<HitosaraOshiraseboardEntity>>(ConvertSafeJsonString(result));
					// Select is used for its side effect. Each deserialized entity has its
					// HTML-encoded text fields decoded in place, and ToList forces that to happen
					// before the list is returned.
					list = list.Select(
						elem =>
						{
							elem.TemplateName = HttpUtility.HtmlDecode(elem.TemplateName);
							elem.HitosaraOshiraseboardTitle = HttpUtility.HtmlDecode(elem.HitosaraOshiraseboardTitle);
							elem.HitosaraOshiraseboardPr = HttpUtility.HtmlDecode(elem.HitosaraOshiraseboardPr);
							elem.HitosaraOshiraseboardLinkUrl = HttpUtility.HtmlDecode(elem.HitosaraOshiraseboardLinkUrl);
							elem.HitosaraOshiraseboardKikanShiteiFlg = HttpUtility.HtmlDecode(elem.HitosaraOshiraseboardKikanShiteiFlg);
							return elem;
						}).ToList();

					check = true;
					break;
				}
			}

			if (!check)
			{
				Log.Output(Log.LogKindError, "取得失敗(t_hitosara_oshiraseboard)", "json:\r\n" + json + "\r\nResponse:\r\n" + result, false);
			}

			return list;
		}

        /// <summary>
        /// INSERT文
        /// t_hitosara_oshiraseboardのINSERT文です
        /// </summary>
        /// <param name="prmHitosaraOshiraseboard">HitosaraOshiraseboardEntity</param>
        /// <returns></returns>
        public static void InsertHitosaraOshiraseboard(HitosaraOshiraseboardEntity prmHitosaraOshiraseboard)
		{
			bool check = false;
			string result = "";

			string json = "";

			for (var i = 0; i < 5; i++)
			{
				// The entity is serialized with DataContractJsonSerializer as UTF-8.
				// ConvertDateFormat then rewrites the serialized date values before the result is
				// wrapped in the json envelope.
				DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(HitosaraOshiraseboardEntity));
				using (MemoryStream ms = new MemoryStream())
				{
					ser.WriteObject(ms, prmHitosaraOshiraseboard);
					json = Encoding.UTF8.GetString(ms.ToArray());
				}
				json = ConvertDateFormat(json);
				json = "[{\"json\":" + json + "}]";

				// 送信
				var web = GetWebClient();
				web.Headers.Add("Content-Type", "application/x-www-form-urlencoded");

				try
				{
					// The insert reply is not decrypted. It is compared as plain text with "0"
					// below.
					result = web.UploadString(Url + "table:t_hitosara_oshiraseboard/mode:insert/", "json=" + PhpAccess.EncryptJsonString(json));
				}
				catch (Exception ex)
				{
					result = ex.ToString();
					continue;
				}
				finally
				{
					web.Dispose();
				}

				// Only the exact reply "0" is a success. Any other text leads to another attempt
				// and, after five, to the 挿入失敗 log.
				if (result == "0")
				{
					check = true;
					break;
				}
			}

			if (!check)
			{
				Log.Output(Log.LogKindError, "挿入失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + result, false);
			}
		}

		/// <summary>
		/// UPDATE文
		/// t_hitosara_oshiraseboardのUPDATE文です
		/// </summary>
		/// <param name="prmHitosaraOshiraseboard">HitosaraOshiraseboardEntity</param>
		/// <returns></returns>
		public static void UpdateHitosaraOshiraseboard(HitosaraOshiraseboardEntity prmHitosaraOshiraseboard)
		{
			bool check = false;
			string result = "";

			string json = "";

			for (var i = 0; i < 5; i++)
			{
				DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(HitosaraOshiraseboardEntity));
				using (MemoryStream ms = new MemoryStream())
				{
					ser.WriteObject(ms, prmHitosaraOshiraseboard);
					json = Encoding.UTF8.GetString(ms.ToArray());
				}
				json = ConvertDateFormat(json);

				// Besides the full serialized entity, the envelope carries a key object with
				// shop_id, sub_content_id and template_id taken from the same entity. Both are
				// built from its current values.
				json = "[{\"key\":{\"shop_id\":\"" + prmHitosaraOshiraseboard.ShopID.ToString() + "\",\"sub_content_id\":\"" + prmHitosaraOshiraseboard.SubContentID + "\",\"template_id\":\"" + prmHitosaraOshiraseboard.TemplateID.ToString() + "\"},\"json\":" + json + "}]";

				// 送信
				var web = GetWebClient();
				web.Headers.Add("Content-Type", "application/x-www-form-urlencoded");

				try
				{
					result = web.UploadString(Url + "table:t_hitosara_oshiraseboard/mode:update/", "json=" + PhpAccess.EncryptJsonString(json));
				}
				catch (Exception ex)
				{
					result = ex.ToString();
					continue;
				}
				finally
				{
					web.Dispose();
				}

				if (result == "0")
				{
					check = true;
					break;
				}
			}

			if (!check)
			{
				Log.Output(Log.LogKindError, "更新失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + result, false);
			}
		}

		/// <summary>
		/// DELETE文
		/// t_hitosara_oshiraseboardのDELETE文です
		/// </summary>
		/// <param name="prmShopId">店舗ID</param>
		/// <returns>true=成功 false=失敗</returns>
		public static bool DeleteHitosaraOshiraseboard(long prmShopId)
		{
			bool check = false;
			string result = "";
			string json = "";

			for (var i = 0; i < 5; i++)
			{
				// Only shop_id is sent, with no sub content or template values.
				json = "[{\"json\":{\"shop_id\":\"" + prmShopId.ToString() + "\"}}]";

				var web = GetWebClient();
				web.Headers.Add("Content-Type", "application/x-www-form-urlencoded");

				try
				{
					result = web.UploadString(Url + "table:t_hitosara_oshiraseboard/mode:delete/", "json=" + PhpAccess.EncryptJsonString(json));
				}
				catch (Exception ex)
				{
					result = ex.ToString();
					continue;
				}
				finally
				{
					web.Dispose();
				}

				if (result == "0")
				{
					check = true;
					break;
				}
			}

			if (!check)
			{
				Log.Output(Log.LogKindError, "削除失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + result, false);
			}

			// Gives the caller the same success flag that decides the 削除失敗 log. It is true only
			// after a "0" reply.
			return check;
        }
        #endregion
		#region メッセージテンプレート
		#region SELECT
		/// <summary>
		/// FIND文
		/// t_hotpepper_messageのSELECT FIND文です
		/// </summary>
		/// <returns>List(HotpepperMessageEntity)</returns>
		public static List<HotpepperMessageEntity> FindHotpepperMessage()
		{
			bool check = false;
			string result = "";
			var list = new List<HotpepperMessageEntity>();

			// Fetches pages 1 to 50 with 5000 rows per page, so at most 250,000 rows are read.
			// Rows from each page are appended to list, and paging stops early on the page-over
			// code or when a page fails all attempts.
			for (int page = 1; page <= 50; page++)
			{
				// i is declared outside the retry loop so the code after it can tell whether all
				// five attempts were used.
				var i = 0;
				for (; i < 5; i++)
				{
					var web = GetWebClient();
					try
					{
						// Unlike the other calls, the find request sends an empty json field with
						// no encryption and no Content-Type header. Only the reply is decrypted.
						result = web.UploadString(Url + "table:t_hotpepper_message/mode:find/limit:5000/page:" + page.ToString() + "/", "json=");

						// The page-over code is checked before decryption, because it comes back
						// as plain text. The break leaves i below 5, so the code below reads it as
						// a normal end of data.
						if (result == CommonDefine.AccessReturnCode_PageOver)		// 該当するレコードがありません
						{
							break;
						}
						result = DecryptJsonString(result);
					}
					catch (Exception ex)
					{
						result = ex.ToString();

						continue;
					}
					finally
					{
						web.Dispose();
					}
					// A successful attempt leaves the retry loop here, with i below 5.
					break;		// リトライ完了のためbreak
				}

				// All five attempts failed: paging stops, the exception text is logged below and
				// the records read so far are returned.
				if (i == 5)
				{
					check = false;
					break;
				}

				if (result != "")
				{
					// Reaching the page-over code marks the whole find as a success and stops
					// paging. An empty table on page 1 therefore returns an empty list with no
					// error log.
					if (result == CommonDefine.AccessReturnCode_PageOver)		// 該当するレコードがありません
					{
						check = true;
						break;
					}
					var jsonSerializer = new JavaScriptSerializer();

					List<Dictionary<string, Object>> dynamicJson = jsonSerializer.Deserialize<List<Dictionary<string, Object>>>(result);
					// check becomes true as soon as one page parses, so the final error log is
					// written only if no page was ever read or a page failed all five attempts.
					check = true;
					if (dynamicJson.Count > 0)
					{
						foreach (Dictionary<string, Object> jsonElem in dynamicJson)
						{
							string strShopId = (string)jsonElem["shop_id"];
							string strSubContentId = (string)jsonElem["sub_content_id"];
							string strTemplateId = (string)jsonElem["template_id"];
							string strTemplateName = (string)jsonElem["template_name"];
							string strHotpepperMessage = (string)jsonElem["message"];
							string strRegistDate = (string)jsonElem["regist_date"];
							string strUpdateDate = (string)jsonElem["update_date"];

							StringBuilder errList = new StringBuilder();

							var newElem = new HotpepperMessageEntity();

							if (!String.IsNullOrEmpty(strShopId))
							{
								long shopId = 0;
								if (long.TryParse(strShopId, out shopId))
								{
									newElem.ShopID = shopId;
								}
								else
								{
									errList.Append("shop_idエラー[" + strShopId + "]" + Environment.NewLine);
								}
							}
							else
							{
								errList.Append("shop_idが空です" + Environment.NewLine);
							}

							if (!String.IsNullOrEmpty(strSubContentId))
							{
								newElem.SubContentID = strSubContentId;
							}
							else
							{
								errList.Append("sub_content_idが空です" + Environment.NewLine);
							}

							if (!String.IsNullOrEmpty(strTemplateId))
							{
								int templateId = 0;
								if (int.TryParse(strTemplateId, out templateId))
								{
									newElem.TemplateID = templateId;
								}
								else
								{
									errList.Append("template_idエラー[" + strTemplateId + "]" + Environment.NewLine);
								}
							}
							else
							{
								errList.Append("template_idが空です" + Environment.NewLine);
							}
							newElem.TemplateName = strTemplateName;
							newElem.HotpepperMessage = HttpUtility.HtmlDecode(strHotpepperMessage).Trim();

							if (!String.IsNullOrEmpty(strRegistDate))
							{
								DateTime registDate = CommonDefine.NullDate;
								if (DateTime.TryParse(strRegistDate, out registDate))
								{
									newElem.RegistDate = registDate;
								}
								else
								{
									errList.Append("regist_dateエラー[" + strRegistDate + "]" + Environment.NewLine);
								}
							}

							if (!String.IsNullOrEmpty(strUpdateDate))
							{
								DateTime updateDate = CommonDefine.NullDate;
								if (DateTime.TryParse(strUpdateDate, out updateDate))
								{
									newElem.UpdateDate = updateDate;
								}
								else
								{
									errList.Append("update_dateエラー[" + strUpdateDate + "]" + Environment.NewLine);
								}
							}

							// A bad row is logged and left out, and the rest of the page is still
							// read. Every valid row on the page is added.
							if (!String.IsNullOrEmpty(errList.ToString()))
							{
								errList.Append("ShopID[" + strShopId + "]SubContentID[" + strSubContentId + "]TemplateID[" + strTemplateId + "]データをスキップします");

								Log.Output(Log.LogKindError, "データエラー", errList.ToString(), false);
							}
							else
							list.Add(newElem);
						}
					}
				}
			}
			if (!check)
			{
				// The find request has no JSON body to show, so only the last reply or exception
				// text is logged.
				Log.Output(Log.LogKindError, "全件取得失敗", result, false);
			}

			return list;
		}

		/// <summary>
		/// SELECT文
		/// t_hotpepper_messageのSELECT文です
		/// </summary>
		/// <param name="prmShopId">店舗ID</param>
		/// <returns>List(HotpepperMessageEntity)</returns>
		public static List<HotpepperMessageEntity> SelectHotpepperMessage(long prmShopId)
		{
			bool check = false;
			string result = "";
			string json = "";
			var list = new List<HotpepperMessageEntity>();

			// Returns every valid message row for one shop. Bad rows are logged and dropped, and
			// an empty or failed reply gives an empty list.
			for (var i = 0; i < 5; i++)
			{
				json = "[{\"json\":{\"shop_id\":\"" + prmShopId.ToString() + "\"}}]";

				var web = GetWebClient();
				web.Headers.Add("Content-Type", "application/x-www-form-urlencoded");

				try
				{
					result = web.UploadString(Url + "table:t_hotpepper_message/mode:select/", "json=" + PhpAccess.EncryptJsonString(json));

					result = DecryptJsonString(result);

				}
				catch (Exception ex)
				{
					result = ex.ToString();

					continue;
				}
				finally
				{
					web.Dispose();
				}

				if (result != "")
				{
					var jsonSerializer = new JavaScriptSerializer();

					List<Dictionary<string, Object>> dynamicJson = jsonSerializer.Deserialize<List<Dictionary<string, Object>>>(result);

					if (dynamicJson.Count > 0)
					{
						foreach (Dictionary<string, Object> jsonElem in dynamicJson)
						{
							string strShopId = (string)jsonElem["shop_id"];
							string strSubContentId = (string)jsonElem["sub_content_id"];
							string strTemplateId = (string)jsonElem["template_id"];
							string strTemplateName = (string)jsonElem["template_name"];
							string strHotpepperMessage = (string)jsonElem["message"];
							string strRegistDate = (string)jsonElem["regist_date"];
							string strUpdateDate = (string)jsonElem["update_date"];

							StringBuilder errList = new StringBuilder();

							var newElem = new HotpepperMessageEntity();

							if (!String.IsNullOrEmpty(strShopId))
							{
								long shopId = 0;
								if (long.TryParse(strShopId, out shopId))
								{
									newElem.ShopID = shopId;
								}
								else
								{
									errList.Append("shop_idエラー[" + strShopId + "]" + Environment.NewLine);
								}
							}
							else
							{
								errList.Append("shop_idが空です" + Environment.NewLine);
							}

							if (!String.IsNullOrEmpty(strSubContentId))
							{
								newElem.SubContentID = strSubContentId;
							}
							else
							{
								errList.Append("sub_content_idが空です" + Environment.NewLine);
							}

							if (!String.IsNullOrEmpty(strTemplateId))
							{
								int templateId = 0;
								if (int.TryParse(strTemplateId, out templateId))
								{
									newElem.TemplateID = templateId;
								}
								else
								{
									errList.Append("template_idエラー[" + strTemplateId + "]" + Environment.NewLine);
								}
							}
							else
							{
								errList.Append("template_idが空です" + Environment.NewLine);
							}
							newElem.TemplateName = strTemplateName;

							newElem.HotpepperMessage = HttpUtility.HtmlDecode(strHotpepperMessage).Trim();

							if (!String.IsNullOrEmpty(strRegistDate))
							{
								DateTime registDate = CommonDefine.NullDate;
								if (DateTime.TryParse(strRegistDate, out registDate))
								{
									newElem.RegistDate = registDate;
								}
								else
								{
									errList.Append("regist_dateエラー[" + strRegistDate + "]" + Environment.NewLine);
								}
							}

							if (!String.IsNullOrEmpty(strUpdateDate))
							{
								DateTime updateDate = CommonDefine.NullDate;
								if (DateTime.TryParse(strUpdateDate, out updateDate))
								{
									newElem.UpdateDate = updateDate;
								}
								else
								{
									errList.Append("update_dateエラー[" + strUpdateDate + "]" + Environment.NewLine);
								}
							}
							// Unlike the three-key overload, this version keeps every valid row,
							// not just the first.
							if (!String.IsNullOrEmpty(errList.ToString()))
							{
								errList.Append("ShopID[" + strShopId + "]SubContentID[" + strSubContentId + "]TemplateID[" + strTemplateId + "]データをスキップします");

								Log.Output(Log.LogKindError, "データエラー", errList.ToString(), false);
							}
							else
							list.Add(newElem);
						}
					}

					// Success depends only on a non-empty reply. A reply whose rows were all
					// skipped still returns an empty list with no 取得失敗 log.
					check = true;

					break;
				}
			}

			if (!check)
			{
				Log.Output(Log.LogKindError, "取得失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + result, false);
			}

			return list;
        }

        /// <summary>
		/// SELECT文
		/// t_hotpepper_messageのSELECT文です
		/// </summary>
		/// <param name="prmShopId">店舗ID</param>
		/// <returns>HotpepperMessageEntity</returns>
		public static HotpepperMessageEntity SelectHotpepperMessage(long prmShopId, string prmSubContentId, int prmTemplateId)
		{
			bool check = false;
			string result = "";
			string json = "";
			HotpepperMessageEntity entity = new HotpepperMessageEntity();

			for (var i = 0; i < 5; i++)
			{
				// Same envelope shape as the oshiraseboard select, with the three key values sent
				// as JSON strings.
				json = "[{\"json\":{\"shop_id\":\"" + prmShopId.ToString() + "\",\"sub_content_id\":\"" + prmSubContentId + "\",\"template_id\":\"" + prmTemplateId.ToString() + "\"}}]";

				var web = GetWebClient();
				web.Headers.Add("Content-Type", "application/x-www-form-urlencoded");

				try
				{
					result = web.UploadString(Url + "table:t_hotpepper_message/mode:select/", "json=" + PhpAccess.EncryptJsonString(json));

					result = DecryptJsonString(result);

				}
				catch (Exception ex)
				{
					result = ex.ToString();

					continue;
				}
				finally
				{
					web.Dispose();
				}

				if (result != "")
				{
					var jsonSerializer = new JavaScriptSerializer();

					List<Dictionary<string, Object>> dynamicJson = jsonSerializer.Deserialize<List<Dictionary<string, Object>>>(result);

					if (dynamicJson.Count > 0)
					{
						foreach (Dictionary<string, Object> jsonElem in dynamicJson)
						{
							string strShopId = (string)jsonElem["shop_id"];
							string strSubContentId = (string)jsonElem["sub_content_id"];
							string strTemplateId = (string)jsonElem["template_id"];
							string strTemplateName = (string)jsonElem["template_name"];
							string strHotpepperMessage = (string)jsonElem["message"];
							string strRegistDate = (string)jsonElem["regist_date"];
							string strUpdateDate = (string)jsonElem["update_date"];

							StringBuilder errList = new StringBuilder();

							HotpepperMessageEntity tmpEntity = new HotpepperMessageEntity();

							if (!String.IsNullOrEmpty(strShopId))
							{
								long shopId = 0;
								if (long.TryParse(strShopId, out shopId))
								{
									tmpEntity.ShopID = shopId;
								}
								else
								{
									errList.Append("shop_idエラー[" + strShopId + "]" + Environment.NewLine);
								}
							}
							else
							{
								errList.Append("shop_idが空です" + Environment.NewLine);
							}

							if (!String.IsNullOrEmpty(strSubContentId))
							{
								tmpEntity.SubContentID = strSubContentId;
							}
							else
							{
								errList.Append("sub_content_idが空です" + Environment.NewLine);
							}

							if (!String.IsNullOrEmpty(strTemplateId))
							{
								int templateId = 0;
								if (int.TryParse(strTemplateId, out templateId))
								{
									tmpEntity.TemplateID = templateId;
								}
								else
								{
									errList.Append("template_idエラー[" + strTemplateId + "]" + Environment.NewLine);
								}
							}
							else
							{
								errList.Append("template_idが空です" + Environment.NewLine);
							}
							tmpEntity.TemplateName = strTemplateName;
							// The message is HTML-decoded and then trimmed, so leading and
							// trailing whitespace stored remotely is not kept on the entity.
							tmpEntity.HotpepperMessage = HttpUtility.HtmlDecode(strHotpepperMessage).Trim();

							if (!String.IsNullOrEmpty(strRegistDate))
							{
								DateTime registDate = CommonDefine.NullDate;
								if (DateTime.TryParse(strRegistDate, out registDate))
								{
									tmpEntity.RegistDate = registDate;
								}
								else
								{
									errList.Append("regist_dateエラー[" + strRegistDate + "]" + Environment.NewLine);
								}
							}

							if (!String.IsNullOrEmpty(strUpdateDate))
							{
								DateTime updateDate = CommonDefine.NullDate;
								if (DateTime.TryParse(strUpdateDate, out updateDate))
								{
									tmpEntity.UpdateDate = updateDate;
								}
								else
								{
									errList.Append("update_dateエラー[" + strUpdateDate + "]" + Environment.NewLine);
								}
							}
							// As in the oshiraseboard select, the first valid row is returned and
							// later rows are not examined. If every row is invalid, the empty
							// entity created at the start is returned.
							if (!String.IsNullOrEmpty(errList.ToString()))
							{
								errList.Append("ShopID[" + strShopId + "]SubContentID[" + strSubContentId + "]TemplateID[" + strTemplateId + "]データをスキップします");

								Log.Output(Log.LogKindError, "データエラー", errList.ToString(), false);

								continue;
							}
							else
							{
								entity = tmpEntity;
								break;
							}
						}
					}

					check = true;

					break;
				}
			}

			if (!check)
			{
				Log.Output(Log.LogKindError, "取得失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + result, false);
			}

			return entity;
        }




        /// <summary>
        /// SELECT_MULTI文
        /// t_hotpepper_messageのSELECT_MULTI文です
        /// </summary>
        /// <returns>List(HotpepperMessageEntity)</returns>
        public static List<HotpepperMessageEntity> SelectMultiHotpepperMessage(List<TemplateRequestData> prmTemplateRequestData) {
			bool check = false;
			string result = "";
			string json = "";
			List<HotpepperMessageEntity> list = new List<HotpepperMessageEntity>();

			for (var i = 0; i < 5; i++)
			{
				// Serializes the request list with Newtonsoft into the json member, the same way
				// as SelectMultiHitosaraOshiraseboard.
				json = "[{\"json\":" + JsonConvert.SerializeObject(prmTemplateRequestData) + "}]";
				var web = GetWebClient();
				web.Headers.Add("Content-Type", "application/x-www-form-urlencoded");

				try
				{
					result = web.UploadString(Url + "table:t_hotpepper_message/mode:select_multi/", "json=" + PhpAccess.EncryptJsonString(json));

					result = DecryptJsonString(result);
				}
				catch (Exception ex)
				{
					result = ex.ToString();
					continue;
				}

				finally
				{
					web.Dispose();
				}

				if (result != "")
				{
					// The reply is converted with ConvertSafeJsonString and mapped directly onto
					// HotpepperMessageEntity, with no per-row validation or skip logging.
					list = JsonConvert.DeserializeObject<List<HotpepperMessageEntity>>(ConvertSafeJsonString(result));
					list = list.Select(
						elem =>
						{
							elem.TemplateName = HttpUtility.HtmlDecode(elem.TemplateName);
							// Decoding and trimming the message matches the single-row selects, so
							// every select method in this region gives the same message text.
							elem.HotpepperMessage = HttpUtility.HtmlDecode(elem.HotpepperMessage).Trim();
							return elem;
						}).ToList();

					check = true;
					break;
				}
			}

			if (!check)
			{
				Log.Output(Log.LogKindError, "取得失敗(t_hotpepper_message)", "json:\r\n" + json + "\r\nResponse:\r\n" + result, false);
			}

			return list;
		}

		#endregion
		#region INSERT
		/// <summary>
		/// INSERT文
		/// t_hotpepper_messageのINSERT文です
		/// </summary>
		/// <param name="prmHotpepperMessage">HotpepperMessageEntity</param>
		/// <returns></returns>
		public static void InsertHotpepperMessage(HotpepperMessageEntity prmHotpepperMessage)
		{
			bool check = false;
			string result = "";

			string json = "";

			for (var i = 0; i < 5; i++)
			{
				// The serializer is rebuilt on every attempt, and the entity is serialized again
				// and passed through ConvertDateFormat each time. The JSON stays the same across
				// attempts as long as the entity isn't changed meanwhile.
				DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(HotpepperMessageEntity));
				using (MemoryStream ms = new MemoryStream())
				{
					ser.WriteObject(ms, prmHotpepperMessage);
					json = Encoding.UTF8.GetString(ms.ToArray());
				}
				json = ConvertDateFormat(json);
				json = "[{\"json\":" + json + "}]";

				// 送信
				var web = GetWebClient();
				web.Headers.Add("Content-Type", "application/x-www-form-urlencoded");

				try
				{
					result = web.UploadString(Url + "table:t_hotpepper_message/mode:insert/", "json=" + PhpAccess.EncryptJsonString(json));

				}
				catch (Exception ex)
				{
					result = ex.ToString();
					continue;
				}
				finally
				{
					web.Dispose();
				}

				// The raw reply has to be exactly "0". Exception text or any other server reply
				// leads to another attempt.
				if (result == "0")
				{
					check = true;
					break;
				}
			}

			if (!check)
			{
				Log.Output(Log.LogKindError, "挿入失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + result, false);
			}
		}
		#endregion
		#region UPDATE
		/// <summary>
		/// UPDATE文
		/// t_hotpepper_messageのUPDATE文です
		/// </summary>
		/// <param name="prmHotpepperMessage">HotpepperMessageEntity</param>
		/// <returns></returns>
		public static void UpdateHotpepperMessage(HotpepperMessageEntity prmHotpepperMessage)
		{
			bool check = false;
			string result = "";

			string json = "";

			for (var i = 0; i < 5; i++)
			{
				DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(HotpepperMessageEntity));
				using (MemoryStream ms = new MemoryStream())
				{
					ser.WriteObject(ms, prmHotpepperMessage);
					json = Encoding.UTF8.GetString(ms.ToArray());
				}
				json = ConvertDateFormat(json);

				// The key object repeats the entity's ShopID, SubContentID and TemplateID, with
				// the numbers turned into strings, next to the full serialized entity in json.
				json = "[{\"key\":{\"shop_id\":\"" + prmHotpepperMessage.ShopID.ToString() + "\",\"sub_content_id\":\"" + prmHotpepperMessage.SubContentID + "\",\"template_id\":\"" + prmHotpepperMessage.TemplateID.ToString() + "\"},\"json\":" + json + "}]";

				// 送信
				var web = GetWebClient();
				web.Headers.Add("Content-Type", "application/x-www-form-urlencoded");

				try
				{
					result = web.UploadString(Url + "table:t_hotpepper_message/mode:update/", "json=" + PhpAccess.EncryptJsonString(json));
				}
				catch (Exception ex)
				{
					result = ex.ToString();
					continue;
				}
				finally
				{
					web.Dispose();
				}

				// Update success follows the same rule as insert. After five replies other than
				// "0", the 更新失敗 log records the last request and reply.
				if (result == "0")
				{
					check = true;
					break;
				}
			}

			if (!check)
			{
				Log.Output(Log.LogKindError, "更新失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + result, false);
			}
		}
		#endregion
		#endregion

	};
}
