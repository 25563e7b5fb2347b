/*
 * Extends WebClient with one cookie jar shared by every request, browser-like default headers,
 * per-host connection tuning, and many helpers for form posts, downloads and hand-built
 * multipart/form-data uploads. Calls that go through WebClient's own methods pass the
 * GetWebRequest override, which puts the cookie container, Accept, Accept-Language, a 90-second
 * timeout and the redirect flag on each HttpWebRequest. Most upload helpers create their
 * HttpWebRequest directly and set cookies, agent and decompression themselves. Each multipart
 * helper builds its text chunks in memory, sets Content-Length in advance, writes the chunks with
 * file bytes between them, and returns the reply decoded in the caller's encoding.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Net;
using System.Windows.Forms;


namespace ValriTia
{
	/// <summary>
	/// 細かいWebClientです。
	/// </summary>
	public class CustomWebClient : WebClient
	{
		//***プロパティ***//
		public CookieContainer CookieContainer = new CookieContainer();	    // クッキー
		/// <summary>
		/// Set by GetWebRequest on each request it builds, so it refers to the host of the most
		/// recent such request. The helpers that call WebRequest.Create tune their own local
		/// ServicePoint and leave this field unchanged.
		/// </summary>
		public ServicePoint CurrentServicePoint = null;						// サービスポイント
		/// <summary>
		/// Read by GetWebRequest and copied by several upload helpers onto
		/// HttpWebRequest.AllowAutoRedirect. The UploadData overloads at the end overwrite it with
		/// their parameter, and that value stays for every later call.
		/// </summary>
		public bool AllowAutoRidirect = true;                               // 自動リダイレクトのフラグ

		/// <summary>
		/// Default agent string. Only the one-argument DownloadStringEasy, the two-argument
		/// UploadStringEasy and the retry overload that takes no agent use it; every other helper
		/// receives the agent as a parameter.
		/// </summary>
		private string userAgent = "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.1; WOW64; Trident/4.0; GTB6.3; SLCC2; .NET CLR 2.0.50727; .NET CLR 3.5.30729; .NET CLR 3.0.30729; Media Center PC 6.0)";

		// ユーザーエージェント
		public string UserAgent
		{
			// Stored without checks. The value is read again each time a helper adds the
			// User-Agent header, so a change affects only later calls.
			set { this.userAgent = value; }
			get { return this.userAgent; }
		}

		/// <summary>
		/// '' means no Referer. The one-argument DownloadStringEasy and the two-argument
		/// UploadStringEasy add the header only when this holds something else. The second
		/// UploadData overload stores its prmReferer here, so that value carries over to those
		/// later calls.
		/// </summary>
		private string referer = "";

		// リファラー
		public string Referer
		{
			set { this.referer = value; }
			get { return this.referer; }
		}



		//***オーバーライドメソッド***//
		protected override WebRequest GetWebRequest(Uri prmAddress)
		{
			// The base WebClient creates the request and copies its own Headers, Credentials and
			// Proxy onto it; everything below is added on top of those.
			WebRequest wr = base.GetWebRequest(prmAddress);

			// Only HTTP and HTTPS requests receive the cookie jar, gzip/deflate handling, browser
			// Accept headers, the 90000 ms (90-second) timeout and the instance redirect flag.
			if (wr is HttpWebRequest)
			{
				// Cookieとユーザーエージェントを設定
				(wr as HttpWebRequest).CookieContainer = this.CookieContainer;
				(wr as HttpWebRequest).AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
				(wr as HttpWebRequest).Accept = "application/x-ms-application, image/jpeg, application/xaml+xml, image/gif, image/pjpeg, application/x-ms-xbap, application/x-shockwave-flash, application/vnd.ms-excel, application/vnd.ms-powerpoint, application/msword, */*";
				(wr as HttpWebRequest).Headers["Accept-Language"] = "ja-JP";
				(wr as HttpWebRequest).Timeout = 90000;
				(wr as HttpWebRequest).AllowAutoRedirect = AllowAutoRidirect;
			}

			// 初めてこのドメインにリクエストを送信するときに、以下の状態になるとServicePointがnullになります。
			// HTTPプロトコルを使用するHttpWebRequestオブジェクトにより初めてこのドメインにリクエスト送信した時またはリクエストがタイムアウトしてサーバーから切断されている場合にServicePointはnullになります。
			this.CurrentServicePoint = (wr as HttpWebRequest).ServicePoint;
			// FindServicePoint returns the entry already kept for the URI's host or creates one,
			// so CurrentServicePoint can be used after this block.
			if (this.CurrentServicePoint == null)
			{
				// ServicePointManagerのFindServicePointメソッドは指定したドメインのServicePointがなければ新規に作成し、あるなら返します。
				this.CurrentServicePoint = ServicePointManager.FindServicePoint((wr as HttpWebRequest).RequestUri);
			}

			// 反映
			if (this.CurrentServicePoint.Expect100Continue)
			{
				// With Expect100Continue off, a POST sends its headers and body in one go.
				// Otherwise the request would add 'Expect: 100-continue' and wait for the server's
				// interim reply before sending the body.
				this.CurrentServicePoint.Expect100Continue = false;
			}

			// ServicePoint objects are shared per host across the whole process, so these values
			// also govern any other request to the same host. The comparisons only skip assigning
			// a value that is already in place.
			if (this.CurrentServicePoint.ConnectionLimit != 10)
			{
				// Up to 10 connections to the host may be open at once; an eleventh concurrent
				// request waits until one is free.
				this.CurrentServicePoint.ConnectionLimit = 10;
			}

			if (this.CurrentServicePoint.MaxIdleTime != 1000)
			{
				// MaxIdleTime is in milliseconds. A pooled connection left unused for 1 second is
				// closed, and the next request opens a new one.
				this.CurrentServicePoint.MaxIdleTime = 1000;
			}

			// The CredentialCache overloads of UploadFileAndData call this method themselves and
			// keep changing the returned request before they send it.
			return wr;
		}



		//***メソッド***//
		/// <summary>
		/// 簡易文字列アップ
		/// </summary>
		public string UploadStringEasy(string prmUrl, string prmPostData)
		{
			// Sends prmPostData as an x-www-form-urlencoded POST through WebClient.UploadData,
			// which runs GetWebRequest. The client's Encoding turns the string into bytes and also
			// decodes the reply, so both directions assume that charset.
			string result = "";

			byte[] uploadData;

			// No escaping is applied here. prmPostData must already be in 'name=value&name=value'
			// form, with each name and value URL-encoded.
			uploadData = Encoding.GetBytes(prmPostData);
			// Headers is the WebClient collection that the base GetWebRequest copies onto the
			// request; these entries reach the wire through that path.
			this.Headers.Add("User-Agent", this.UserAgent);
			// '' is the default of the Referer property and means no header is added.
			if (this.Referer != "")
			{
				this.Headers.Add("Referer", this.Referer);
			}
			// UploadData called without a method argument sends a POST. This header tells the
			// server to parse the body as form fields.
			this.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
			//送信
			byte[] retData = this.UploadData(prmUrl, uploadData);
			// The bytes are decoded with the client's Encoding rather than any charset the server
			// declares, so the reply is expected to be in that charset.
			result = Encoding.GetString(retData);

			return result;
		}

		/// <summary>
		/// Same request as the two-argument overload but with the caller's User-Agent. The Referer
		/// property is neither read nor changed.
		/// </summary>
		public string UploadStringEasy(string prmUrl, string prmPostData, string prmUserAgent)
		{
			string result = "";

			byte[] uploadData;

			// The same client Encoding is used for the request body and the reply.
			uploadData = Encoding.GetBytes(prmPostData);
			this.Headers.Add("User-Agent", prmUserAgent);
			this.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
			//送信
			byte[] retData = this.UploadData(prmUrl, uploadData);
			result = Encoding.GetString(retData);

			return result;
		}

		/// <summary>
		/// Builds the body from an n-by-2 array: column 0 holds names, column 1 values, each
		/// URL-encoded with this.Encoding. For {{"a","1"},{"b","x y"}} the body is
		/// 'a=1&amp;b=x+y&amp;'. HttpUtility.UrlEncode turns the space into '+', and every pair,
		/// the last included, ends with '&amp;'.
		/// </summary>
		public string UploadStringEasy(string prmUrl, string[,] prmPostDatas, string prmUserAgent)
		{
			string result = "";

			string PostData = "";
			// ポストデータ作成
			for (int i = 0; i < prmPostDatas.GetLength(0); i++)
			{
				// Runs once per row (GetLength(0)); a zero-row array leaves PostData empty and an
				// empty POST is sent. A null name or value encodes to null, which the
				// concatenation treats as ''.
				PostData += System.Web.HttpUtility.UrlEncode(prmPostDatas[i, 0], this.Encoding) + "="
					+ System.Web.HttpUtility.UrlEncode(prmPostDatas[i, 1], this.Encoding) + "&";
			}

			byte[] uploadData;

			// The escaping above and this byte conversion use the same Encoding, so multibyte
			// characters are percent-encoded in the charset that the server is expected to decode.
			uploadData = Encoding.GetBytes(PostData);
			// The agent comes from the parameter; the UserAgent property and the Referer property
			// are both ignored here.
			this.Headers.Add("User-Agent", prmUserAgent);
			this.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
			//送信
			byte[] retData = this.UploadData(prmUrl, uploadData);
			result = Encoding.GetString(retData);

			return result;
		}

		/// <summary>
		/// Same as the raw-string overload with an explicit Referer header added. The Referer
		/// property is neither read nor changed.
		/// </summary>
		public string UploadStringEasy(string prmUrl, string prmPostData, string prmUserAgent, string prmReferer)
		{
			string result = "";

			byte[] uploadData;

			uploadData = Encoding.GetBytes(prmPostData);
			// Referer is added before User-Agent here, the reverse of the one-argument overloads.
			// The order only affects the sequence inside Headers.
			this.Headers.Add("Referer", prmReferer);
			this.Headers.Add("User-Agent", prmUserAgent);
			this.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
			//送信
			byte[] retData = this.UploadData(prmUrl, uploadData);
			result = Encoding.GetString(retData);

			return result;
		}

		/// <summary>
		/// Array-based body as in the three-argument array overload, plus an explicit Referer.
		/// Every pair, the last included, ends with '&amp;'.
		/// </summary>
		public string UploadStringEasy(string prmUrl, string[,] prmPostDatas, string prmUserAgent, string prmReferer)
		{
			string result = "";

			string PostData = "";
			// ポストデータ作成
			for (int i = 0; i < prmPostDatas.GetLength(0); i++)
			{
				// Name and value are each escaped with this.Encoding before '=' and '&' are added,
				// so those characters inside values cannot split a pair.
				PostData += System.Web.HttpUtility.UrlEncode(prmPostDatas[i, 0], this.Encoding) + "="
					+ System.Web.HttpUtility.UrlEncode(prmPostDatas[i, 1], this.Encoding) + "&";
			}

			byte[] uploadData;

			uploadData = Encoding.GetBytes(PostData);
			this.Headers.Add("Referer", prmReferer);
			this.Headers.Add("User-Agent", prmUserAgent);
			this.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
			//送信
			byte[] retData = this.UploadData(prmUrl, uploadData);
			result = Encoding.GetString(retData);

			return result;
		}

		/// <summary>
		/// 個人狙いのUploadStringEasy
		/// </summary>
		public string UploadStringEasy(string prmUrl, string prmPostData, Encoding prmEnc, string prmUserAgent, string prmAccept, string prmContentType, CustomNameValueCollection prmHeadersNv)
		{
			// Builds the POST itself instead of going through WebClient, so only the cookie jar is
			// shared with the instance. Accept, User-Agent, extra headers, Content-Type and the
			// charset all come from the parameters. The body is prmPostData encoded with prmEnc
			// and sent as is, and the reply is decoded with prmEnc as well.
			string result;

			// WebRequest.Create bypasses the GetWebRequest override, so this class's 90-second
			// timeout, Accept-Language and redirect flag do not apply; the framework defaults
			// hold.
			HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(prmUrl);
			// Assigning the instance container means cookies set by this response are stored where
			// the other calls of this client will find them.
			wr.CookieContainer = this.CookieContainer;
			wr.Method = "POST";
			wr.Accept = prmAccept;
			wr.UserAgent = prmUserAgent;
			// HttpWebRequest refuses User-Agent and Referer in Headers.Add and only accepts them
			// through properties, so those two keys are routed there. A User-Agent entry in the
			// collection overrides prmUserAgent because it is applied afterwards.
			for (int i = 0; i < prmHeadersNv.Count; i++)
			{
				if (prmHeadersNv.GetKey(i) == "User-Agent")
				{
					wr.UserAgent = prmHeadersNv.Get(i);
				}
				else if (prmHeadersNv.GetKey(i) == "Referer")
				{
					wr.Referer = prmHeadersNv.Get(i);
				}
				else
				{
					// Every other key goes into Headers unchanged. The collection must not hold
					// other restricted headers such as Content-Type or Content-Length, because
					// those are set through properties here.
					wr.Headers.Add(prmHeadersNv.GetKey(i), prmHeadersNv.Get(i));
				}
			}
			// Adds 'Accept-Encoding: gzip, deflate' and decompresses the reply before it reaches
			// the StreamReader.
			wr.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

			// Same per-host tuning as GetWebRequest, repeated because this request was not built
			// by it. Only the local sp is used; CurrentServicePoint is left unchanged.
			ServicePoint sp = wr.ServicePoint;
			if (sp == null)
			{
				sp = ServicePointManager.FindServicePoint(new Uri(prmUrl));
			}
			if (sp.Expect100Continue)
			{
				sp.Expect100Continue = false;
			}
			if (sp.ConnectionLimit != 10)
			{
				sp.ConnectionLimit = 10;
			}
			if (sp.MaxIdleTime != 1000)
			{
				sp.MaxIdleTime = 1000;
			}

			// Content-Type comes entirely from the caller; nothing here encodes the body to match
			// it.
			wr.ContentType = prmContentType;

			// ContentLength must count bytes, not characters. In UTF-8 the one-character string
			// 'あ' is 3 bytes, so using prmPostData.Length would be too short.
			byte[] postDataBytes = prmEnc.GetBytes(prmPostData);
			wr.ContentLength = postDataBytes.Length;

			// Disposing the request stream completes the body, which is why GetResponse comes only
			// after this block.
			using (Stream reqStream = wr.GetRequestStream())
			{
				reqStream.Write(postDataBytes, 0, postDataBytes.Length);
			}

			// GetResponse throws WebException for 4xx and 5xx status codes, so an error page is
			// not returned as a string by this method.
			HttpWebResponse res = (HttpWebResponse)wr.GetResponse();
			Stream resStream = res.GetResponseStream();

			// Disposing the reader also closes the response stream it wraps.
			using (StreamReader sr = new StreamReader(resStream, prmEnc))
			{
				result = sr.ReadToEnd();
			}

			return result;
		}

		/// <summary>
		/// 個人狙いのUploadStringEasy
		/// </summary>
		public string UploadStringEasy(string prmUrl, string prmMethod, string prmPostData, Encoding prmEnc, string prmUserAgent, string prmAccept, string prmContentType, CustomNameValueCollection prmHeadersNv)
		{
			// Like the previous overload, but the HTTP method is a parameter and every entry of
			// prmHeadersNv goes straight to Headers.Add. The collection therefore must not contain
			// restricted headers such as User-Agent or Referer, which HttpWebRequest accepts only
			// through properties.
			string result;

			HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(prmUrl);
			wr.CookieContainer = this.CookieContainer;
			// A body is always written below, so the method must be one that carries a body, such
			// as POST or PUT. GetRequestStream rejects GET and HEAD with a
			// ProtocolViolationException.
			wr.Method = prmMethod;
			wr.Accept = prmAccept;
			wr.UserAgent = prmUserAgent;
			for (int i = 0; i < prmHeadersNv.Count; i++)
			{
				// Keys are added in collection order; a key that holds several values is added
				// with Get(i), which joins them with commas.
				wr.Headers.Add(prmHeadersNv.GetKey(i), prmHeadersNv.Get(i));
			}
			wr.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

			ServicePoint sp = wr.ServicePoint;
			if (sp == null)
			{
				sp = ServicePointManager.FindServicePoint(new Uri(prmUrl));
			}
			if (sp.Expect100Continue)
			{
				sp.Expect100Continue = false;
			}
			if (sp.ConnectionLimit != 10)
			{
				sp.ConnectionLimit = 10;
			}
			if (sp.MaxIdleTime != 1000)
			{
				sp.MaxIdleTime = 1000;
			}

			wr.ContentType = prmContentType;

			byte[] postDataBytes = prmEnc.GetBytes(prmPostData);
			// ContentLength must count encoded bytes; see the worked example in the overload
			// above.
			wr.ContentLength = postDataBytes.Length;

			using (Stream reqStream = wr.GetRequestStream())
			{
				reqStream.Write(postDataBytes, 0, postDataBytes.Length);
			}

			// The cast assumes an HTTP or HTTPS URL, since WebRequest.Create returns an
			// HttpWebRequest only for those schemes.
			HttpWebResponse res = (HttpWebResponse)wr.GetResponse();
			Stream resStream = res.GetResponseStream();

			using (StreamReader sr = new StreamReader(resStream, prmEnc))
			{
				result = sr.ReadToEnd();
			}

			return result;
		}

		/// <summary>
		/// DLString簡易バージョン
		/// </summary>
		public string DownloadStringEasy(string prmUrl)
		{
			// Adds the UserAgent property and, when set, the Referer property to this.Headers.
			// WebClient.DownloadString then fetches the page through GetWebRequest and returns it
			// as text.
			string stringEasy = "";
			this.Headers.Add("User-Agent", this.UserAgent);
			if (this.Referer != "")
			{
				this.Headers.Add("Referer", this.Referer);
			}
			// Going through GetWebRequest means the shared cookies are sent, new cookies are
			// stored, and the instance redirect flag and 90-second timeout apply.
			stringEasy = this.DownloadString(prmUrl);
			return stringEasy;

		}

		/// <summary>
		/// Uses the given agent instead of the UserAgent property and never adds a Referer.
		/// </summary>
		public string DownloadStringEasy(string prmUrl, string prmUserAgent)
		{
			string stringEasy = "";

			this.Headers.Add("User-Agent", prmUserAgent);

			stringEasy = this.DownloadString(prmUrl);

			return stringEasy;
		}

		/// <summary>
		/// Sends both the given agent and the given Referer, ignoring the matching properties; the
		/// retry helper below calls this overload on each attempt.
		/// </summary>
		public string DownloadStringEasy(string prmUrl, string prmUserAgent, string prmReferer)
		{
			string stringEasy = "";

			this.Headers.Add("User-Agent", prmUserAgent);
			this.Headers.Add("Referer", prmReferer);

			stringEasy = this.DownloadString(prmUrl);
			return stringEasy;
		}

		/// <summary>
		/// Fetches prmUrl up to prmRetryCount times. An attempt is retried when it throws or when
		/// the page contains prmBadWord. Before each retry the thread sleeps prmSleepTime ms and
		/// calls prmLoginMethod; any cookies it stores in the shared container apply to the next
		/// attempt.
		/// </summary>
		public string DownloadstringRetry(int prmRetryCount, int prmSleepTime, string prmUrl, string prmUserAgent, string prmReferer, string prmBadWord, Func<string> prmLoginMethod)
		{
			string result = "";

			// With prmRetryCount = 3 the attempts are i = 0, 1 and 2. With 0 or a negative count
			// no request is made and '' is returned.
			for (int i = 0; i < prmRetryCount; i++)
			{
				try
				{
					// Each attempt adds the agent and Referer headers again through
					// DownloadStringEasy.
					result = this.DownloadStringEasy(prmUrl, prmUserAgent, prmReferer);
					// Finding prmBadWord marks the page as unwanted, and the loop retries after
					// waiting and logging in. If the final attempt still contains it, that page is
					// returned anyway.
					if (result.Contains(prmBadWord))
					{
						// Thread.Sleep blocks the calling thread, so on a Windows Forms UI thread
						// the window does not respond during each prmSleepTime-ms wait.
						System.Threading.Thread.Sleep(prmSleepTime);
						// The string returned by prmLoginMethod is ignored; only its side effects
						// matter, such as new cookies in the shared container.
						prmLoginMethod();
						continue;
					}
					else
					{
						// A page without prmBadWord ends the loop at once and is the result.
						break;
					}
				}
				catch (Exception ex)
				{
					// Failures on earlier attempts are swallowed; only an exception thrown on the
					// final attempt (i == prmRetryCount - 1) reaches the caller.
					if (i == prmRetryCount - 1)
					{
						// The same exception object is thrown again, so the caller sees the error
						// of the final attempt.
						throw ex;
					}
					// A failed attempt gets the same wait and login as a bad-word page before the
					// next try.
					System.Threading.Thread.Sleep(prmSleepTime);
					prmLoginMethod();
					continue;
				}
			}
			// Holds the last page fetched: the first one without prmBadWord or, if every attempt
			// found it, the final page. It stays '' when no attempt succeeds and the loop never
			// runs.
			return result;
		}

		/// <summary>
		/// Same loop as the overload above, but each attempt calls DownloadStringEasy(prmUrl), so
		/// the UserAgent and Referer properties supply the headers. A login method that updates
		/// those properties therefore changes the next attempt's headers.
		/// </summary>
		public string DownloadstringRetry(int prmRetryCount, int prmSleepTime, ref string prmUrl, string prmBadWord, Func<string> prmLoginMethod)
		{
			string result = "";

			for (int i = 0; i < prmRetryCount; i++)
			{
				try
				{
					// prmUrl is only read inside the loop, so each attempt requests the same
					// address.
					result = this.DownloadStringEasy(prmUrl);
					if (result.Contains(prmBadWord))
					{
						System.Threading.Thread.Sleep(prmSleepTime);
						prmLoginMethod();
						continue;
					}
					else
					{
						break;
					}
				}
				catch (Exception ex)
				{
					if (i == prmRetryCount - 1)
					{
						throw ex;
					}
					System.Threading.Thread.Sleep(prmSleepTime);
					prmLoginMethod();
					continue;
				}
			}
			return result;
		}

		/// <summary>
		/// Posts the name/value pairs and one file as multipart/form-data. The body is one text
		/// part per pair, then the file part's header, the raw file bytes, and finally
		/// 'CRLF--boundary--CRLF'. The reply is decoded with prmEnc.
		/// </summary>
		public string UploadFileAndData(string prmFilePath,string prmFileName,string prmUrl, System.Collections.Specialized.NameValueCollection prmPostDataNv, Encoding prmEnc, string prmFileDataName, string prmUserAgent, string prmContentType)
		{
			string result;
			// アップする内容の情報
			string boundary = Environment.TickCount.ToString();
			// prmFileName '' means the name is taken from the path. This overload keeps a missing
			// path, so a missing file is still sent under its name, with an empty body.
			if(prmFileName == "")
			{
				prmFileName = Path.GetFileName(prmFilePath);
			}

			// Created directly, so the GetWebRequest defaults do not apply: Accept,
			// Accept-Language, the 90-second timeout and the instance redirect flag. Cookies are
			// shared by assigning the container below.
			HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(prmUrl);
			wr.CookieContainer = this.CookieContainer;
			wr.Method = "POST";
			wr.UserAgent = prmUserAgent;
			wr.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

			// Per-host tuning identical to GetWebRequest; the values are process-wide for this
			// host.
			ServicePoint sp = wr.ServicePoint;
			if (sp == null)
			{
				sp = ServicePointManager.FindServicePoint(new Uri(prmUrl));
			}
			if (sp.Expect100Continue)
			{
				sp.Expect100Continue = false;
			}
			if (sp.ConnectionLimit != 10)
			{
				sp.ConnectionLimit = 10;
			}
			if (sp.MaxIdleTime != 1000)
			{
				sp.MaxIdleTime = 1000;
			}

			// "multipart/form-data; boundary=値"という形式で、HTTPリクエストヘッダにて
			// Content-Typeを指定し、boundaryの値を指定してください
			wr.ContentType = "multipart/form-data; boundary=" + boundary;

			//ポストデータ作成
			string InputPostData = "";
			// Each pair becomes '--b CRLF Content-Disposition: form-data; name="k" CRLF CRLF v
			// CRLF'. The CRLF after the value ends it before the next '--b'. Names and values go
			// in unescaped, so they must contain neither a double quote nor the boundary text.
			for (int i = 0; i < prmPostDataNv.Count; i++)
			{
				// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
				InputPostData = InputPostData + "--" + boundary + "\r\n";
				// Get(i) joins the values of a repeated key with commas, so such a key becomes one
				// part, for example 'a,b'.
				InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmPostDataNv.GetKey(i) + "\"" + "\r\n\r\n";
				// 開発環境に合った文字コードでエンコード
				InputPostData = InputPostData + prmPostDataNv.Get(i) + "\r\n";
			}

			// "---"に続いて、Boundaryの値と"\r\n"続きます
			InputPostData = InputPostData + "--" + boundary + "\r\n";
			// ファイルデータ部分も送信
			InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmFileDataName + "\"; filename=\"" + prmFileName + "\"" + "\r\n";
			// The two CRLFs end the file part's header with a blank line; the file's bytes follow
			// directly with no separator.
			InputPostData = InputPostData + "Content-Type: " + prmContentType + "\r\n\r\n";

			// 文字コードをバイト型に変換
			byte[] InputPostData_Byte = prmEnc.GetBytes(InputPostData);

			// リクエストストリームに書き込むデータを作る
			// ファイル送信後に送りたいデータ
			InputPostData = "\r\n--" + boundary + "--\r\n";

			// 文字コードをバイト型に変換
			byte[] Last_InputPostData_Byte = prmEnc.GetBytes(InputPostData);

			// Streamを作成し、HttpWebRequestのデータを送信する前にヘッダ部分を送信
			if (File.Exists(prmFilePath))
			{
				// FileShare.ReadWrite lets the file open even while another process has it open
				// for writing. Content-Length is set from fs.Length: with boundary '123456789' the
				// tail 'CRLF--123456789--CRLF' is 17 bytes in UTF-8, so a 300-byte head plus a
				// 1000-byte file gives 1317.
				using (FileStream fs = new FileStream(prmFilePath, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
				{
					// 送信を見越してContent-Lenghthをあらかじめセット
					wr.ContentLength = InputPostData_Byte.Length + Last_InputPostData_Byte.Length + fs.Length;

					// リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
					using (System.IO.Stream reqStream = wr.GetRequestStream())
					{
						// ファイルデータを事前に書き込む
						reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);

						// ファイルデータをストリーム区切りで書き込む
						byte[] buf = new byte[4096];

						// 1ストリーム分のバイト数
						int readSize = 0;
						//ストリーム分送る
						while (true)
						{
							// Read returns at most 4096 bytes and may return fewer. Only readSize
							// bytes are forwarded, and 0 signals the end of the file.
							readSize = fs.Read(buf, 0, buf.Length);
							if (readSize == 0)
							{
								break;
							}

							// Writing chunk by chunk keeps memory use at the 4096-byte buffer
							// however large the file is.
							reqStream.Write(buf, 0, readSize);
						}

						// ファイルデータ送信後続けて送りたいデータを書き込む
						reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
					}// end using
				}
			}
			else
			{
				// 送信を見越してContent-Lenghthをあらかじめセット
				wr.ContentLength = InputPostData_Byte.Length + Last_InputPostData_Byte.Length;

				// No file: the part header is followed at once by the tail, whose leading CRLF
				// closes an empty file body, so the field is still present in the form.
				using (Stream reqStream = wr.GetRequestStream())
				{
					// ファイルデータを書き込む
					reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);

					// ファイルデータ送信後続けて送りたいデータを書き込む
					reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
				}// end using
			}

			// レスポンスを返してデータを取得
			HttpWebResponse res = (HttpWebResponse)wr.GetResponse();
			// The reply is decoded with prmEnc, the same encoding used to build the request text.
			Stream resStream = res.GetResponseStream();

			using (StreamReader sr = new StreamReader(resStream, prmEnc))
			{
				result = sr.ReadToEnd();
			}

			return result;
		}


		/// <summary>
		/// アップロード(簡易)
		/// </summary>
		public string UploadFileAndData(string prmUrl, System.Collections.Specialized.NameValueCollection prmPostDataNv, Encoding prmEnc, string prmUserAgent)
		{
			// Sends the pairs as a multipart/form-data body with no file. Unlike the file
			// overloads the tail has no leading CRLF, since every value already ends with one. For
			// a single pair k=v and boundary b the body is '--b CRLF Content-Disposition:
			// form-data; name="k" CRLF CRLF v CRLF --b-- CRLF'.
			string result;
			// アップする内容の情報
			string boundary = Environment.TickCount.ToString();

			HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(prmUrl);
			wr.CookieContainer = this.CookieContainer;
			wr.Method = "POST";
			wr.UserAgent = prmUserAgent;
			wr.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
			// Copies the instance flag by hand, because this request does not pass through
			// GetWebRequest, which would otherwise apply it.
			wr.AllowAutoRedirect = this.AllowAutoRidirect;

			ServicePoint sp = wr.ServicePoint;
			if (sp == null)
			{
				sp = ServicePointManager.FindServicePoint(new Uri(prmUrl));
			}

			if (sp.Expect100Continue)
			{
				sp.Expect100Continue = false;
			}
			if (sp.ConnectionLimit != 10)
			{
				sp.ConnectionLimit = 10;
			}
			if (sp.MaxIdleTime != 1000)
			{
				sp.MaxIdleTime = 1000;
			}

			// "multipart/form-data; boundary=値"という形式で、HTTPリクエストヘッダにて
			// Content-Typeを指定し、boundaryの値を指定してください
			wr.ContentType = "multipart/form-data; boundary=" + boundary;

			// ファイルデータを除く全送信情報
			string otherData = "";
			// With zero pairs the body is only '--b--' plus CRLF, a multipart body without any
			// part.
			for (int i = 0; i < prmPostDataNv.Count; i++)
			{
				// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
				otherData = otherData + "--" + boundary + "\r\n";
				otherData = otherData + "Content-Disposition: form-data; name=\"" + prmPostDataNv.GetKey(i) + "\"" + "\r\n\r\n";
				// 開発環境に合った文字コードでエンコード
				otherData = otherData + prmPostDataNv.Get(i) + "\r\n";
			}

			// 文字コードをバイト型に変換
			byte[] OtherData_Byte = prmEnc.GetBytes(otherData);

			// 書き込むデータを作る
			otherData = "--" + boundary + "--\r\n";

			// 文字コードをバイト型に変換
			byte[] Last_InputPostData_Byte = prmEnc.GetBytes(otherData);

			// 送信を見越してContent-Lenghthをあらかじめセット
			wr.ContentLength = OtherData_Byte.Length + Last_InputPostData_Byte.Length;

			//リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
			using (System.IO.Stream reqStream = wr.GetRequestStream())
			{
				// 全送信情報を書き込む
				reqStream.Write(OtherData_Byte, 0, OtherData_Byte.Length);

				// ファイルデータ送信後続けて送りたいデータを書き込む
				reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
			}// end using

			// レスポンスを返してデータを取得
			HttpWebResponse res = (HttpWebResponse)wr.GetResponse();
			Stream resStream = res.GetResponseStream();

			using (StreamReader sr = new StreamReader(resStream, prmEnc))
			{
				// ReadToEnd blocks until the server closes the body or the decompressed stream
				// ends.
				result = sr.ReadToEnd();
			}

			return result;
		}

		/// <summary>
		/// アップロード(簡易)
		/// </summary>
		public string UploadFileAndData(string prmUrl, System.Collections.Specialized.NameValueCollection prmPostDataNv, Encoding prmEnc, string prmUserAgent, bool prmSeparate)
		{
			// Text-only multipart post like the one above; prmSeparate chooses whether a key with
			// several values becomes several parts or one. The instance redirect flag is not
			// copied here, so the framework default applies.
			string result;
			// アップする内容の情報
			string boundary = Environment.TickCount.ToString();

			HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(prmUrl);
			wr.CookieContainer = this.CookieContainer;
			wr.Method = "POST";
			wr.UserAgent = prmUserAgent;
			wr.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

			ServicePoint sp = wr.ServicePoint;
			if (sp == null)
			{
				sp = ServicePointManager.FindServicePoint(new Uri(prmUrl));
			}
			if (sp.Expect100Continue)
			{
				sp.Expect100Continue = false;
			}
			if (sp.ConnectionLimit != 10)
			{
				sp.ConnectionLimit = 10;
			}
			if (sp.MaxIdleTime != 1000)
			{
				sp.MaxIdleTime = 1000;
			}

			// "multipart/form-data; boundary=値"という形式で、HTTPリクエストヘッダにて
			// Content-Typeを指定し、boundaryの値を指定してください
			wr.ContentType = "multipart/form-data; boundary=" + boundary;

			// ファイルデータを除く全送信情報
			string otherData = "";
			for (int i = 0; i < prmPostDataNv.Count; i++)
			{
				// With prmSeparate, a key added twice, for example tag=a and tag=b, gives two
				// parts named tag. Without it, Get(i) returns 'a,b' and a single part carries both
				// values.
				if (prmSeparate)
				{
					// GetValues returns null for a key that was added with a null value; that key
					// is then sent once with an empty value, as without prmSeparate.
					string[] values = prmPostDataNv.GetValues(i) ?? new string[] { null };
					for (int j = 0; j < values.Length; j++)
					{
						// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
						otherData = otherData + "--" + boundary + "\r\n";
						// Each value repeats the same part header, so the server receives the
						// values under one name in insertion order.
						otherData = otherData + "Content-Disposition: form-data; name=\"" + prmPostDataNv.GetKey(i) + "\"" + "\r\n\r\n";
						// 開発環境に合った文字コードでエンコード
						otherData = otherData + values[j] + "\r\n";
					}
				}
				else
				{
					// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
					otherData = otherData + "--" + boundary + "\r\n";
					otherData = otherData + "Content-Disposition: form-data; name=\"" + prmPostDataNv.GetKey(i) + "\"" + "\r\n\r\n";
					// 開発環境に合った文字コードでエンコード
					otherData = otherData + prmPostDataNv.Get(i) + "\r\n";
				}
			}

			// 文字コードをバイト型に変換
			byte[] OtherData_Byte = prmEnc.GetBytes(otherData);

			// 書き込むデータを作る
			otherData = "--" + boundary + "--\r\n";

			// 文字コードをバイト型に変換
			byte[] Last_InputPostData_Byte = prmEnc.GetBytes(otherData);

			// 送信を見越してContent-Lenghthをあらかじめセット
			wr.ContentLength = OtherData_Byte.Length + Last_InputPostData_Byte.Length;

			//リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
			using (System.IO.Stream reqStream = wr.GetRequestStream())
			{
				// 全送信情報を書き込む
				reqStream.Write(OtherData_Byte, 0, OtherData_Byte.Length);

				// ファイルデータ送信後続けて送りたいデータを書き込む
				reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
			}// end using

			// レスポンスを返してデータを取得
			HttpWebResponse res = (HttpWebResponse)wr.GetResponse();
			Stream resStream = res.GetResponseStream();

			using (StreamReader sr = new StreamReader(resStream, prmEnc))
			{
				result = sr.ReadToEnd();
			}

			return result;
		}

		/// <summary>
		/// アップロード(簡易)
		/// </summary>
		public string UploadFileAndData(string prmUrl, System.Collections.Specialized.NameValueCollection prmPostDataNv, Encoding prmEnc, string prmUserAgent, bool prmSeparate, string prmReferer)
		{
			// Text-only multipart post that also sends a Referer, follows the instance redirect
			// flag and uses the client's Proxy.
			string result;

			// アップする内容の情報
			string boundary = Environment.TickCount.ToString();

			HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(prmUrl);
			wr.CookieContainer = this.CookieContainer;
			// Copies the WebClient proxy so this direct request goes out through the same proxy as
			// the base-class methods. The other direct-request helpers do not set Proxy.
			wr.Proxy = this.Proxy;
			wr.Method = "POST";
			// Referer is a restricted header, so it is set through the property rather than
			// Headers.
			wr.Referer = prmReferer;
			wr.AllowAutoRedirect = this.AllowAutoRidirect;
			wr.UserAgent = prmUserAgent;
			wr.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
			ServicePoint sp = wr.ServicePoint;
			if (sp == null)
			{
				sp = ServicePointManager.FindServicePoint(new Uri(prmUrl));
			}
			if (sp.Expect100Continue)
			{
				sp.Expect100Continue = false;
			}
			if (sp.ConnectionLimit != 10)
			{
				sp.ConnectionLimit = 10;
			}
			if (sp.MaxIdleTime != 1000)
			{
				sp.MaxIdleTime = 1000;
			}

			// "multipart/form-data; boundary=値"という形式で、HTTPリクエストヘッダにて
			// Content-Typeを指定し、boundaryの値を指定してください
			wr.ContentType = "multipart/form-data; boundary=" + boundary;

			// ファイルデータを除く全送信情報
			string otherData = "";
			for (int i = 0; i < prmPostDataNv.Count; i++)
			{
				if (prmSeparate)
				{
					string[] values = prmPostDataNv.GetValues(i) ?? new string[] { null };
					for (int j = 0; j < values.Length; j++)
					{
						// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
						otherData = otherData + "--" + boundary + "\r\n";
						// Same part header for every value of the key; an empty value list would
						// add no part at all for that key.
						otherData = otherData + "Content-Disposition: form-data; name=\"" + prmPostDataNv.GetKey(i) + "\"" + "\r\n\r\n";
						// 開発環境に合った文字コードでエンコード
						otherData = otherData + values[j] + "\r\n";
					}
				}
				else
				{
					// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
					otherData = otherData + "--" + boundary + "\r\n";
					otherData = otherData + "Content-Disposition: form-data; name=\"" + prmPostDataNv.GetKey(i) + "\"" + "\r\n\r\n";
					// 開発環境に合った文字コードでエンコード
					otherData = otherData + prmPostDataNv.Get(i) + "\r\n";
				}
			}

			// 文字コードをバイト型に変換
			byte[] OtherData_Byte = prmEnc.GetBytes(otherData);

			// 書き込むデータを作る
			otherData = "--" + boundary + "--\r\n";

			// 文字コードをバイト型に変換
			byte[] Last_InputPostData_Byte = prmEnc.GetBytes(otherData);

			// 送信を見越してContent-Lenghthをあらかじめセット
			wr.ContentLength = OtherData_Byte.Length + Last_InputPostData_Byte.Length;

			//リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
			using (System.IO.Stream reqStream = wr.GetRequestStream())
			{
				// 全送信情報を書き込む
				reqStream.Write(OtherData_Byte, 0, OtherData_Byte.Length);

				// ファイルデータ送信後続けて送りたいデータを書き込む
				reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
			}// end using

			// レスポンスを返してデータを取得
			HttpWebResponse res = (HttpWebResponse)wr.GetResponse();
			Stream resStream = res.GetResponseStream();

			using (StreamReader sr = new StreamReader(resStream, prmEnc))
			{
				result = sr.ReadToEnd();
			}

			return result;
		}

		public string UploadFileAndData(string prmUrl, PostBaitaiData<PostBaitaiData<PostBaitaiDataItem>> prmPostData, Encoding prmEnc, string prmUserAgent, string prmReferer)
		{
			// Builds a text-only multipart body from PostBaitaiData groups. The text goes into a
			// 'start' chunk and the closing boundary into an 'end' chunk; both sit in a root list.
			// The write loop walks that list in Add order, so the body order follows the Add calls
			// and Content-Length is the sum of the chunks' byte lengths.
			PostFileAndTextData<PostFileAndTextData<PostFileAndTextDataItem>> bodyGroups = new PostFileAndTextData<PostFileAndTextData<PostFileAndTextDataItem>>("root");
			PostFileAndTextData<PostFileAndTextDataItem> start = new PostFileAndTextData<PostFileAndTextDataItem>("start");
			PostFileAndTextData<PostFileAndTextDataItem> end = new PostFileAndTextData<PostFileAndTextDataItem>("end");

			// Accumulates the exact byte count of every chunk queued in bodyGroups; it becomes
			// ContentLength and must match what the write loop emits.
			long fullLength = 0;

			string result;

			// アップする内容の情報
			string boundary = Environment.TickCount.ToString();
			// enter and hyphen are the CRLF line break and the '--' prefix of every boundary line.
			string enter = "\r\n";
			string hyphen = "--";

			HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(prmUrl);
			wr.CookieContainer = this.CookieContainer;
			wr.Method = "POST";
			wr.Referer = prmReferer;
			wr.AllowAutoRedirect = this.AllowAutoRidirect;
			wr.UserAgent = prmUserAgent;
			wr.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

			ServicePoint sp = wr.ServicePoint;
			if (sp == null)
			{
				sp = ServicePointManager.FindServicePoint(new Uri(prmUrl));
			}
			if (sp.Expect100Continue)
			{
				sp.Expect100Continue = false;
			}
			if (sp.ConnectionLimit != 10)
			{
				sp.ConnectionLimit = 10;
			}
			if (sp.MaxIdleTime != 1000)
			{
				sp.MaxIdleTime = 1000;
			}

			// "multipart/form-data; boundary=値"という形式で、HTTPリクエストヘッダにて
			// Content-Typeを指定し、boundaryの値を指定してください
			wr.ContentType = "multipart/form-data; boundary=" + boundary;

			// ファイルデータを除く全送信情報
			PostFileAndTextDataItem startTextBaitai = new PostFileAndTextDataItem("start", prmEnc);
			// Groups are written in the order prmPostData enumerates them.
			foreach (PostBaitaiData<PostBaitaiDataItem> dataItem in prmPostData)
			{
				// IsSeparate produces one part whose value is the group's GetValues(); otherwise
				// each child item becomes its own part under the group's DataName. This is the
				// reverse of the bool prmSeparate overloads, where true gives one part per value.
				if (dataItem.IsSeparate)
				{
					// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
					startTextBaitai.Append(hyphen);
					startTextBaitai.Append(boundary);
					startTextBaitai.Append(enter);
					startTextBaitai.Append("Content-Disposition: form-data; name=\"");
					startTextBaitai.Append(dataItem.DataName);
					startTextBaitai.Append("\"");
					startTextBaitai.Append(enter);
					startTextBaitai.Append(enter);
					// 開発環境に合った文字コードでエンコード
					startTextBaitai.Append(dataItem.GetValues());
					startTextBaitai.Append(enter);
				}
				else
				{
					// Every child repeats the group's DataName, so several values arrive under one
					// field name.
					foreach (PostBaitaiDataItem baitaiDataItem in dataItem)
					{
						// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
						startTextBaitai.Append(hyphen);
						startTextBaitai.Append(boundary);
						startTextBaitai.Append(enter);
						startTextBaitai.Append("Content-Disposition: form-data; name=\"");
						startTextBaitai.Append(dataItem.DataName);
						startTextBaitai.Append("\"");
						startTextBaitai.Append(enter);
						startTextBaitai.Append(enter);
						// 開発環境に合った文字コードでエンコード
						startTextBaitai.Append(baitaiDataItem.Value);
						startTextBaitai.Append(enter);
					}
				}
			}
			// Measured only after every Append, so the count covers the whole start chunk.
			fullLength += startTextBaitai.GetByteLength();
			start.Add(startTextBaitai);

			// 書き込むデータを作る
			PostFileAndTextDataItem endTextBaitai = new PostFileAndTextDataItem("end", prmEnc);
			// The end chunk is '--' + boundary + '--' + CRLF with no leading CRLF, because each
			// value part already ended with one.
			endTextBaitai.Append(hyphen);
			endTextBaitai.Append(boundary);
			endTextBaitai.Append(hyphen);
			endTextBaitai.Append(enter);
			fullLength += endTextBaitai.GetByteLength();
			end.Add(endTextBaitai);

			// 送信を見越してContent-Lenghthをあらかじめセット
			wr.ContentLength = fullLength;
			// Adding start before end fixes the write order: the closing boundary is written last.
			bodyGroups.Add(start);
			bodyGroups.Add(end);

			//リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
			using (System.IO.Stream reqStream = wr.GetRequestStream())
			{
				// Each chunk is written with the same GetByteLength that was summed into
				// fullLength, so the bytes sent match the Content-Length already set.
				foreach (PostFileAndTextData<PostFileAndTextDataItem> parents in bodyGroups)
				{
					foreach (PostFileAndTextDataItem childs in parents)
					{
						// ファイルデータを書き込む
						reqStream.Write(childs.ToByte(), 0, childs.GetByteLength());
					}
				}
			}// end using

			// レスポンスを返してデータを取得
			HttpWebResponse res = (HttpWebResponse)wr.GetResponse();
			Stream resStream = res.GetResponseStream();

			using (StreamReader sr = new StreamReader(resStream, prmEnc))
			{
				result = sr.ReadToEnd();
			}

			return result;
		}

		/// <summary>
		/// Text-only multipart post with Referer and the instance redirect flag; repeated keys are
		/// joined by Get(i) into one comma-separated part.
		/// </summary>
		public string UploadFileAndData(string prmUrl, System.Collections.Specialized.NameValueCollection prmPostDataNv, Encoding prmEnc, string prmUserAgent, string prmReferer)
		{
			string result;
			// アップする内容の情報
			string boundary = Environment.TickCount.ToString();

			HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(prmUrl);
			wr.CookieContainer = this.CookieContainer;
			wr.Method = "POST";
			wr.UserAgent = prmUserAgent;
			wr.Referer = prmReferer;
			// Follows the same flag that GetWebRequest applies to the base-class methods.
			wr.AllowAutoRedirect = this.AllowAutoRidirect;
			wr.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

			ServicePoint sp = wr.ServicePoint;
			if (sp == null)
			{
				sp = ServicePointManager.FindServicePoint(new Uri(prmUrl));
			}

			if (sp.Expect100Continue)
			{
				sp.Expect100Continue = false;
			}
			if (sp.ConnectionLimit != 10)
			{
				sp.ConnectionLimit = 10;
			}
			if (sp.MaxIdleTime != 1000)
			{
				sp.MaxIdleTime = 1000;
			}

			// "multipart/form-data; boundary=値"という形式で、HTTPリクエストヘッダにて
			// Content-Typeを指定し、boundaryの値を指定してください
			wr.ContentType = "multipart/form-data; boundary=" + boundary;

			// ファイルデータを除く全送信情報
			string otherData = "";
			// Same layout as the other text-only overloads: one part per key, then '--boundary--'
			// plus CRLF.
			for (int i = 0; i < prmPostDataNv.Count; i++)
			{
				// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
				otherData = otherData + "--" + boundary + "\r\n";
				otherData = otherData + "Content-Disposition: form-data; name=\"" + prmPostDataNv.GetKey(i) + "\"" + "\r\n\r\n";
				// 開発環境に合った文字コードでエンコード
				otherData = otherData + prmPostDataNv.Get(i) + "\r\n";
			}

			// 文字コードをバイト型に変換
			byte[] OtherData_Byte = prmEnc.GetBytes(otherData);

			// 書き込むデータを作る
			otherData = "--" + boundary + "--\r\n";

			// 文字コードをバイト型に変換
			byte[] Last_InputPostData_Byte = prmEnc.GetBytes(otherData);

			// 送信を見越してContent-Lenghthをあらかじめセット
			wr.ContentLength = OtherData_Byte.Length + Last_InputPostData_Byte.Length;

			//リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
			using (System.IO.Stream reqStream = wr.GetRequestStream())
			{
				// 全送信情報を書き込む
				reqStream.Write(OtherData_Byte, 0, OtherData_Byte.Length);

				// ファイルデータ送信後続けて送りたいデータを書き込む
				reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
			}// end using

			// レスポンスを返してデータを取得
			HttpWebResponse res = (HttpWebResponse)wr.GetResponse();
			Stream resStream = res.GetResponseStream();

			using (StreamReader sr = new StreamReader(resStream, prmEnc))
			{
				result = sr.ReadToEnd();
			}

			return result;
		}

		/// <summary>
		/// アップロード
		/// </summary>
		public string UploadFileAndData(string prmUrl, string[][] prmPostData, Encoding prmEnc, string prmUserAgent, string prmReferer)
		{
			// Text-only multipart post whose fields come from a jagged array; no Referer and no
			// redirect flag are set.
			string result;
			// アップする内容の情報
			string boundary = Environment.TickCount.ToString();

			HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(prmUrl);
			wr.CookieContainer = this.CookieContainer;
			wr.Method = "POST";
			wr.UserAgent = prmUserAgent;
			wr.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

			ServicePoint sp = wr.ServicePoint;
			if (sp == null)
			{
				sp = ServicePointManager.FindServicePoint(new Uri(prmUrl));
			}
			if (sp.Expect100Continue)
			{
				sp.Expect100Continue = false;
			}
			if (sp.ConnectionLimit != 10)
			{
				sp.ConnectionLimit = 10;
			}
			if (sp.MaxIdleTime != 1000)
			{
				sp.MaxIdleTime = 1000;
			}

			// "multipart/form-data; boundary=値"という形式で、HTTPリクエストヘッダにて
			// Content-Typeを指定し、boundaryの値を指定してください
			wr.ContentType = "multipart/form-data; boundary=" + boundary;

			// ファイルデータを除く全送信情報
			string otherData = "";
			// Each inner array gives the name at [0] and the value at [1]. Further elements are
			// ignored, and an inner array with fewer than two elements throws
			// IndexOutOfRangeException.
			for (int i = 0; i < prmPostData.Length; i++)
			{
				// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
				otherData = otherData + "--" + boundary + "\r\n";
				otherData = otherData + "Content-Disposition: form-data; name=\"" + prmPostData[i][0] + "\"" + "\r\n\r\n";
				// 開発環境に合った文字コードでエンコード
				otherData = otherData + prmPostData[i][1] + "\r\n";
			}

			// 文字コードをバイト型に変換
			byte[] OtherData_Byte = prmEnc.GetBytes(otherData);

			// 書き込むデータを作る
			otherData = "--" + boundary + "--\r\n";

			// 文字コードをバイト型に変換
			byte[] Last_InputPostData_Byte = prmEnc.GetBytes(otherData);

			// 送信を見越してContent-Lenghthをあらかじめセット
			wr.ContentLength = OtherData_Byte.Length + Last_InputPostData_Byte.Length;

			//リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
			using (System.IO.Stream reqStream = wr.GetRequestStream())
			{
				// 全送信情報を書き込む
				reqStream.Write(OtherData_Byte, 0, OtherData_Byte.Length);

				// ファイルデータ送信後続けて送りたいデータを書き込む
				reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
			}// end using

			// レスポンスを返してデータを取得
			HttpWebResponse res = (HttpWebResponse)wr.GetResponse();
			Stream resStream = res.GetResponseStream();

			using (StreamReader sr = new StreamReader(resStream, prmEnc))
			{
				result = sr.ReadToEnd();
			}

			return result;
		}

		/// <summary>
		/// Sends a text-only multipart body after adding prmCookie to the shared jar. It returns
		/// the raw HttpWebResponse without following redirects, so the caller can read the status,
		/// headers and cookies of a 3xx reply.
		/// </summary>
		public HttpWebResponse UploadFileAndData(string prmUrl, System.Collections.Specialized.NameValueCollection prmPostDataNv, Encoding prmEnc, string prmUserAgent, string prmReferer, Cookie prmCookie)
		{
			// アップする内容の情報
			string boundary = Environment.TickCount.ToString();

			HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(prmUrl);
			wr.CookieContainer = this.CookieContainer;
			wr.Method = "POST";
			wr.UserAgent = prmUserAgent;
			wr.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

			ServicePoint sp = wr.ServicePoint;
			if (sp == null)
			{
				sp = ServicePointManager.FindServicePoint(new Uri(prmUrl));
			}
			if (sp.Expect100Continue)
			{
				sp.Expect100Continue = false;
			}
			if (sp.ConnectionLimit != 10)
			{
				sp.ConnectionLimit = 10;
			}
			if (sp.MaxIdleTime != 1000)
			{
				sp.MaxIdleTime = 1000;
			}

			// Referer is set after the ServicePoint tuning; any time before the request stream is
			// opened works.
			wr.Referer = prmReferer;
			// The cookie goes into the instance container, so it is also sent on later requests to
			// a matching domain and path. CookieContainer.Add needs the cookie's Domain to be set
			// and throws otherwise.
			wr.CookieContainer.Add(prmCookie);
			// "multipart/form-data; boundary=値"という形式で、HTTPリクエストヘッダにて
			// Content-Typeを指定し、boundaryの値を指定してください
			wr.ContentType = "multipart/form-data; boundary=" + boundary;

			// ファイルデータを除く全送信情報
			string otherData = "";
			for (int i = 0; i < prmPostDataNv.Count; i++)
			{
				// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
				otherData = otherData + "--" + boundary + "\r\n";
				otherData = otherData + "Content-Disposition: form-data; name=\"" + prmPostDataNv.GetKey(i) + "\"" + "\r\n\r\n";
				// 開発環境に合った文字コードでエンコード
				otherData = otherData + prmPostDataNv.Get(i) + "\r\n";
			}

			// 文字コードをバイト型に変換
			byte[] OtherData_Byte = prmEnc.GetBytes(otherData);

			// 書き込むデータを作る
			otherData = "--" + boundary + "--\r\n";

			// 文字コードをバイト型に変換
			byte[] Last_InputPostData_Byte = prmEnc.GetBytes(otherData);

			// 送信を見越してContent-Lenghthをあらかじめセット
			wr.ContentLength = OtherData_Byte.Length + Last_InputPostData_Byte.Length;

			//リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
			using (System.IO.Stream reqStream = wr.GetRequestStream())
			{
				// 全送信情報を書き込む
				reqStream.Write(OtherData_Byte, 0, OtherData_Byte.Length);

				// ファイルデータ送信後続けて送りたいデータを書き込む
				reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
			}// end using

			// レスポンスを返してデータを取得
			wr.AllowAutoRedirect = false;
			// A 3xx reply is returned as is because redirects were switched off just above; 4xx
			// and 5xx replies still throw WebException.
			HttpWebResponse res = (HttpWebResponse)wr.GetResponse();

			// The caller owns the response and must close it. Unclosed responses keep their
			// connections busy, and only 10 per host are allowed.
			return res;
		}

		/// <summary>
		/// Single-file multipart upload that builds its request through GetWebRequest and
		/// authenticates with prmCredentialCache.
		/// </summary>
		public string UploadFileAndData(string prmFilePath, string prmFileName,string prmUrl, System.Collections.Specialized.NameValueCollection prmPostDataNv, Encoding prmEnc, string prmFileDataName, string prmUserAgent, string prmContentType, CredentialCache prmCredentialCache)
		{
			string result;
			// アップする内容の情報
			string boundary = Environment.TickCount.ToString();

			// Clearing a missing path makes the later steps agree: the name derived from '' is '',
			// and the File.Exists test before writing fails, so an empty file part is sent.
			if (!File.Exists(prmFilePath))
			{
				prmFilePath = "";
			}

			if(prmFileName == "")
			{
				prmFileName = Path.GetFileName(prmFilePath);
			}

			Uri url = new Uri(prmUrl);
			// Built through GetWebRequest, so this request also gets the Accept and
			// Accept-Language headers, the 90-second timeout, the redirect flag and the base
			// client's Headers. CurrentServicePoint is updated as well.
			HttpWebRequest wr = (HttpWebRequest)GetWebRequest(url);

			wr.CookieContainer = this.CookieContainer;
			wr.Method = "POST";
			wr.UserAgent = prmUserAgent;
			// The credentials are used when the server answers with an authentication challenge;
			// the cache picks an entry by URI prefix and scheme.
			wr.Credentials = prmCredentialCache;
			wr.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

			ServicePoint sp = wr.ServicePoint;
			if (sp == null)
			{
				sp = ServicePointManager.FindServicePoint(new Uri(prmUrl));
			}
			if (sp.Expect100Continue)
			{
				sp.Expect100Continue = false;
			}
			if (sp.ConnectionLimit != 10)
			{
				sp.ConnectionLimit = 10;
			}
			if (sp.MaxIdleTime != 1000)
			{
				sp.MaxIdleTime = 1000;
			}

			// "multipart/form-data; boundary=値"という形式で、HTTPリクエストヘッダにて
			// Content-Typeを指定し、boundaryの値を指定してください
			wr.ContentType = "multipart/form-data; boundary=" + boundary;

			//ポストデータ作成
			string InputPostData = "";
			// The Content-Disposition line is split across two string pieces here, but the text is
			// the same as in the other overloads.
			for (int i = 0; i < prmPostDataNv.Count; i++)
			{
				// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
				InputPostData = InputPostData + "--" + boundary + "\r\n";
				InputPostData = InputPostData + "Content-Disposition: form-data;"
							 + " name=\"" + prmPostDataNv.GetKey(i) + "\"" + "\r\n\r\n";
				// 開発環境に合った文字コードでエンコード
				InputPostData = InputPostData + prmPostDataNv.Get(i) + "\r\n";
			}
			// "---"に続いて、Boundaryの値と"\r\n"続きます
			InputPostData = InputPostData + "--" + boundary + "\r\n";
			// ファイルデータ部分も送信

			InputPostData = InputPostData + "Content-Disposition: form-data;"
						 + " name=\"" + prmFileDataName + "\"; filename=\"" + prmFileName + "\"" + "\r\n";
			InputPostData = InputPostData + "Content-Type: " + prmContentType + "\r\n\r\n";

			// 文字コードをバイト型に変換
			byte[] InputPostData_Byte = prmEnc.GetBytes(InputPostData);

			// リクエストストリームに書き込むデータを作る
			// ファイル送信後に送りたいデータ
			InputPostData = "\r\n--" + boundary + "--\r\n";

			// 文字コードをバイト型に変換
			byte[] Last_InputPostData_Byte = prmEnc.GetBytes(InputPostData);

			// Streamを作成し、HttpWebRequestのデータを送信する前にヘッダ部分を送信
			if (File.Exists(prmFilePath))
			{
				// Only the bytes counted in fs.Length are expected; ContentLength is fixed before
				// the copy starts.
				using (FileStream fs = new FileStream(prmFilePath, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
				{
					// 送信を見越してContent-Lenghthをあらかじめセット
					wr.ContentLength = InputPostData_Byte.Length + Last_InputPostData_Byte.Length + fs.Length;

					// リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
					using (System.IO.Stream reqStream = wr.GetRequestStream())
					{
						// ファイルデータを事前に書き込む
						reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);

						// ファイルデータをストリーム区切りで書き込む
						byte[] buf = new byte[4096];

						// 1ストリーム分のバイト数
						int readSize = 0;
						//ストリーム分送る
						while (true)
						{
							// Copy loop identical to the single-file overloads: 4096-byte reads
							// until Read returns 0.
							readSize = fs.Read(buf, 0, buf.Length);
							if (readSize == 0)
							{
								break;
							}

							reqStream.Write(buf, 0, readSize);
						}

						// ファイルデータ送信後続けて送りたいデータを書き込む
						reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
					}// end using
				}
			}
			else
			{
				// 送信を見越してContent-Lenghthをあらかじめセット
				wr.ContentLength = InputPostData_Byte.Length + Last_InputPostData_Byte.Length;

				using (Stream reqStream = wr.GetRequestStream())
				{
					// ファイルデータを書き込む
					reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);

					// ファイルデータ送信後続けて送りたいデータを書き込む
					reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
				}// end using
			}

			// レスポンスを返してデータを取得
			HttpWebResponse res = (HttpWebResponse)wr.GetResponse();
			Stream resStream = res.GetResponseStream();

			using (StreamReader sr = new StreamReader(resStream, prmEnc))
			{
				result = sr.ReadToEnd();
			}

			return result;
		}

		/// <summary>
		/// Single-file multipart upload with a Referer, the instance redirect flag and a
		/// CredentialCache, built with WebRequest.Create, so the GetWebRequest headers and timeout
		/// are not applied.
		/// </summary>
		public string UploadFileAndData(string prmFilePath, string prmFileName, string prmUrl, System.Collections.Specialized.NameValueCollection prmPostDataNv, Encoding prmEnc, string prmFileDataName, string prmUserAgent, string prmContentType, string prmReferer, CredentialCache prmCredentialCache)
		{
			string result;
			// アップする内容の情報
			string boundary = Environment.TickCount.ToString();

			// A missing path becomes '' so that the derived name is '' and the file part goes out
			// with an empty body.
			if (!File.Exists(prmFilePath))
			{
				prmFilePath = "";
			}

			if (prmFileName == "")
			{
				prmFileName = Path.GetFileName(prmFilePath);
			}

			HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(prmUrl);
			wr.CookieContainer = this.CookieContainer;
			wr.Method = "POST";
			wr.UserAgent = prmUserAgent;
			wr.Referer = prmReferer;
			// Taken from the instance field because GetWebRequest is not used here.
			wr.AllowAutoRedirect = this.AllowAutoRidirect;
			wr.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

			ServicePoint sp = wr.ServicePoint;
			if (sp == null)
			{
				sp = ServicePointManager.FindServicePoint(new Uri(prmUrl));
			}
			if (sp.Expect100Continue)
			{
				sp.Expect100Continue = false;
			}
			if (sp.ConnectionLimit != 10)
			{
				sp.ConnectionLimit = 10;
			}
			if (sp.MaxIdleTime != 1000)
			{
				sp.MaxIdleTime = 1000;
			}

			// "multipart/form-data; boundary=値"という形式で、HTTPリクエストヘッダにて
			// Content-Typeを指定し、boundaryの値を指定してください
			wr.ContentType = "multipart/form-data; boundary=" + boundary;
			// Credentials are attached after Content-Type; both only need to be set before the
			// request stream is opened.
			wr.Credentials = prmCredentialCache;

			//ポストデータ作成
			string InputPostData = "";
			for (int i = 0; i < prmPostDataNv.Count; i++)
			{
				// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
				InputPostData = InputPostData + "--" + boundary + "\r\n";
				InputPostData = InputPostData + "Content-Disposition: form-data;"
							 + " name=\"" + prmPostDataNv.GetKey(i) + "\"" + "\r\n\r\n";
				// 開発環境に合った文字コードでエンコード
				InputPostData = InputPostData + prmPostDataNv.Get(i) + "\r\n";
			}
			// "---"に続いて、Boundaryの値と"\r\n"続きます
			InputPostData = InputPostData + "--" + boundary + "\r\n";
			// ファイルデータ部分も送信

			InputPostData = InputPostData + "Content-Disposition: form-data;"
						 + " name=\"" + prmFileDataName + "\"; filename=\"" + prmFileName + "\"" + "\r\n";
			InputPostData = InputPostData + "Content-Type: " + prmContentType + "\r\n\r\n";

			// 文字コードをバイト型に変換
			byte[] InputPostData_Byte = prmEnc.GetBytes(InputPostData);

			// リクエストストリームに書き込むデータを作る
			// ファイル送信後に送りたいデータ
			InputPostData = "\r\n--" + boundary + "--\r\n";

			// 文字コードをバイト型に変換
			byte[] Last_InputPostData_Byte = prmEnc.GetBytes(InputPostData);

			// Streamを作成し、HttpWebRequestのデータを送信する前にヘッダ部分を送信
			if (File.Exists(prmFilePath))
			{
				// The head, file and tail are written in the same order that their lengths are
				// summed for Content-Length.
				using (FileStream fs = new FileStream(prmFilePath, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
				{
					// 送信を見越してContent-Lenghthをあらかじめセット
					wr.ContentLength = InputPostData_Byte.Length + Last_InputPostData_Byte.Length + fs.Length;

					// リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
					using (System.IO.Stream reqStream = wr.GetRequestStream())
					{
						// ファイルデータを事前に書き込む
						reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);

						// ファイルデータをストリーム区切りで書き込む
						byte[] buf = new byte[4096];

						// 1ストリーム分のバイト数
						int readSize = 0;
						//ストリーム分送る
						while (true)
						{
							readSize = fs.Read(buf, 0, buf.Length);
							if (readSize == 0)
							{
								break;
							}

							reqStream.Write(buf, 0, readSize);
						}

						// ファイルデータ送信後続けて送りたいデータを書き込む
						reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
					}// end using
				}
			}
			else
			{
				// 送信を見越してContent-Lenghthをあらかじめセット
				wr.ContentLength = InputPostData_Byte.Length + Last_InputPostData_Byte.Length;

				using (Stream reqStream = wr.GetRequestStream())
				{
					// ファイルデータを書き込む
					reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);

					// ファイルデータ送信後続けて送りたいデータを書き込む
					reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
				}// end using
			}

			// レスポンスを返してデータを取得
			HttpWebResponse res = (HttpWebResponse)wr.GetResponse();
			Stream resStream = res.GetResponseStream();

			using (StreamReader sr = new StreamReader(resStream, prmEnc))
			{
				result = sr.ReadToEnd();
			}

			return result;
		}

		/// <summary>
		/// Same single-file upload with a Referer and the instance redirect flag, but without
		/// credentials.
		/// </summary>
		public string UploadFileAndData(string prmFilePath, string prmFileName, string prmUrl, System.Collections.Specialized.NameValueCollection prmPostDataNv, Encoding prmEnc, string prmFileDataName, string prmUserAgent, string prmContentType, string prmReferer)
		{
			string result;
			// アップする内容の情報
			string boundary = Environment.TickCount.ToString();

			if (!File.Exists(prmFilePath))
			{
				prmFilePath = "";
			}

			if (prmFileName == "")
			{
				prmFileName = Path.GetFileName(prmFilePath);
			}

			HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(prmUrl);
			wr.CookieContainer = this.CookieContainer;
			wr.Method = "POST";
			wr.UserAgent = prmUserAgent;
			// Redirect handling follows the instance flag, so an UploadData overload called
			// earlier can have changed it.
			wr.AllowAutoRedirect = this.AllowAutoRidirect;
			wr.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

			ServicePoint sp = wr.ServicePoint;
			if (sp == null)
			{
				sp = ServicePointManager.FindServicePoint(new Uri(prmUrl));
			}
			if (sp.Expect100Continue)
			{
				sp.Expect100Continue = false;
			}
			if (sp.ConnectionLimit != 10)
			{
				sp.ConnectionLimit = 10;
			}
			if (sp.MaxIdleTime != 1000)
			{
				sp.MaxIdleTime = 1000;
			}

			// "multipart/form-data; boundary=値"という形式で、HTTPリクエストヘッダにて
			// Content-Typeを指定し、boundaryの値を指定してください
			wr.ContentType = "multipart/form-data; boundary=" + boundary;
			// Referer is set after Content-Type; the order does not matter before
			// GetRequestStream.
			wr.Referer = prmReferer;

			//ポストデータ作成
			string InputPostData = "";
			for (int i = 0; i < prmPostDataNv.Count; i++)
			{
				// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
				InputPostData = InputPostData + "--" + boundary + "\r\n";
				InputPostData = InputPostData + "Content-Disposition: form-data;"
							 + " name=\"" + prmPostDataNv.GetKey(i) + "\"" + "\r\n\r\n";
				// 開発環境に合った文字コードでエンコード
				InputPostData = InputPostData + prmPostDataNv.Get(i) + "\r\n";
			}
			// "---"に続いて、Boundaryの値と"\r\n"続きます
			InputPostData = InputPostData + "--" + boundary + "\r\n";
			// ファイルデータ部分も送信

			InputPostData = InputPostData + "Content-Disposition: form-data;"
						 + " name=\"" + prmFileDataName + "\"; filename=\"" + prmFileName + "\"" + "\r\n";
			InputPostData = InputPostData + "Content-Type: " + prmContentType + "\r\n\r\n";

			// 文字コードをバイト型に変換
			byte[] InputPostData_Byte = prmEnc.GetBytes(InputPostData);

			// リクエストストリームに書き込むデータを作る
			// ファイル送信後に送りたいデータ
			InputPostData = "\r\n--" + boundary + "--\r\n";

			// 文字コードをバイト型に変換
			byte[] Last_InputPostData_Byte = prmEnc.GetBytes(InputPostData);

			// Streamを作成し、HttpWebRequestのデータを送信する前にヘッダ部分を送信
			if (File.Exists(prmFilePath))
			{
				// FileShare.ReadWrite allows reading a file that another process still has open
				// for writing.
				using (FileStream fs = new FileStream(prmFilePath, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
				{
					// 送信を見越してContent-Lenghthをあらかじめセット
					wr.ContentLength = InputPostData_Byte.Length + Last_InputPostData_Byte.Length + fs.Length;

					// リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
					using (System.IO.Stream reqStream = wr.GetRequestStream())
					{
						// ファイルデータを事前に書き込む
						reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);

						// ファイルデータをストリーム区切りで書き込む
						byte[] buf = new byte[4096];

						// 1ストリーム分のバイト数
						int readSize = 0;
						//ストリーム分送る
						while (true)
						{
							readSize = fs.Read(buf, 0, buf.Length);
							if (readSize == 0)
							{
								break;
							}

							reqStream.Write(buf, 0, readSize);
						}

						// ファイルデータ送信後続けて送りたいデータを書き込む
						reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
					}// end using
				}
			}
			else
			{
				// 送信を見越してContent-Lenghthをあらかじめセット
				wr.ContentLength = InputPostData_Byte.Length + Last_InputPostData_Byte.Length;

				using (Stream reqStream = wr.GetRequestStream())
				{
					// ファイルデータを書き込む
					reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);

					// ファイルデータ送信後続けて送りたいデータを書き込む
					reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
				}// end using
			}

			// レスポンスを返してデータを取得
			HttpWebResponse res = (HttpWebResponse)wr.GetResponse();
			Stream resStream = res.GetResponseStream();

			using (StreamReader sr = new StreamReader(resStream, prmEnc))
			{
				result = sr.ReadToEnd();
			}

			return result;
		}


		/// <summary>
		/// Single-file upload with a Referer and a caller-chosen Accept-Language. The instance
		/// redirect flag is not copied, so redirects follow the framework default.
		/// </summary>
		public string UploadFileAndData(string prmFilePath, string prmFileName, string prmUrl, System.Collections.Specialized.NameValueCollection prmPostDataNv, Encoding prmEnc, string prmFileDataName, string prmUserAgent, string prmContentType, string prmReferer, string prmAcceptLanguage)
		{
			string result;
			// アップする内容の情報
			string boundary = Environment.TickCount.ToString();

			if (!File.Exists(prmFilePath))
			{
				prmFilePath = "";
			}

			if (prmFileName == "")
			{
				prmFileName = Path.GetFileName(prmFilePath);
			}

			HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(prmUrl);
			wr.CookieContainer = this.CookieContainer;
			wr.Method = "POST";
			wr.UserAgent = prmUserAgent;
			wr.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

			ServicePoint sp = wr.ServicePoint;
			if (sp == null)
			{
				sp = ServicePointManager.FindServicePoint(new Uri(prmUrl));
			}
			if (sp.Expect100Continue)
			{
				sp.Expect100Continue = false;
			}
			if (sp.ConnectionLimit != 10)
			{
				sp.ConnectionLimit = 10;
			}
			if (sp.MaxIdleTime != 1000)
			{
				sp.MaxIdleTime = 1000;
			}

			// "multipart/form-data; boundary=値"という形式で、HTTPリクエストヘッダにて
			// Content-Typeを指定し、boundaryの値を指定してください
			wr.ContentType = "multipart/form-data; boundary=" + boundary;
			wr.Referer = prmReferer;
			// Accept-Language is not restricted, so Headers can set it directly, for example
			// 'ja-JP,en;q=0.5'.
			wr.Headers["Accept-Language"] = prmAcceptLanguage;

			//ポストデータ作成
			string InputPostData = "";
			// Text parts are built exactly as in the other single-file overloads; repeated keys
			// are joined by Get(i).
			for (int i = 0; i < prmPostDataNv.Count; i++)
			{
				// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
				InputPostData = InputPostData + "--" + boundary + "\r\n";
				InputPostData = InputPostData + "Content-Disposition: form-data;"
							 + " name=\"" + prmPostDataNv.GetKey(i) + "\"" + "\r\n\r\n";
				// 開発環境に合った文字コードでエンコード
				InputPostData = InputPostData + prmPostDataNv.Get(i) + "\r\n";
			}
			// "---"に続いて、Boundaryの値と"\r\n"続きます
			InputPostData = InputPostData + "--" + boundary + "\r\n";
			// ファイルデータ部分も送信

			InputPostData = InputPostData + "Content-Disposition: form-data;"
						 + " name=\"" + prmFileDataName + "\"; filename=\"" + prmFileName + "\"" + "\r\n";
			InputPostData = InputPostData + "Content-Type: " + prmContentType + "\r\n\r\n";

			// 文字コードをバイト型に変換
			byte[] InputPostData_Byte = prmEnc.GetBytes(InputPostData);

			// リクエストストリームに書き込むデータを作る
			// ファイル送信後に送りたいデータ
			InputPostData = "\r\n--" + boundary + "--\r\n";

			// 文字コードをバイト型に変換
			byte[] Last_InputPostData_Byte = prmEnc.GetBytes(InputPostData);

			// Streamを作成し、HttpWebRequestのデータを送信する前にヘッダ部分を送信
			if (File.Exists(prmFilePath))
			{
				using (FileStream fs = new FileStream(prmFilePath, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
				{
					// 送信を見越してContent-Lenghthをあらかじめセット
					wr.ContentLength = InputPostData_Byte.Length + Last_InputPostData_Byte.Length + fs.Length;

					// リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
					using (System.IO.Stream reqStream = wr.GetRequestStream())
					{
						// ファイルデータを事前に書き込む
						reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);

						// ファイルデータをストリーム区切りで書き込む
						byte[] buf = new byte[4096];

						// 1ストリーム分のバイト数
						int readSize = 0;
						//ストリーム分送る
						while (true)
						{
							readSize = fs.Read(buf, 0, buf.Length);
							if (readSize == 0)
							{
								break;
							}

							reqStream.Write(buf, 0, readSize);
						}

						// ファイルデータ送信後続けて送りたいデータを書き込む
						reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
					}// end using
				}
			}
			else
			{
				// 送信を見越してContent-Lenghthをあらかじめセット
				wr.ContentLength = InputPostData_Byte.Length + Last_InputPostData_Byte.Length;

				using (Stream reqStream = wr.GetRequestStream())
				{
					// ファイルデータを書き込む
					reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);

					// ファイルデータ送信後続けて送りたいデータを書き込む
					reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
				}// end using
			}

			// レスポンスを返してデータを取得
			HttpWebResponse res = (HttpWebResponse)wr.GetResponse();
			Stream resStream = res.GetResponseStream();

			using (StreamReader sr = new StreamReader(resStream, prmEnc))
			{
				result = sr.ReadToEnd();
			}

			return result;
		}


		/// <summary>
		/// Single-file upload whose text fields come from a jagged array instead of a
		/// NameValueCollection; no Referer is sent.
		/// </summary>
		public string UploadFileAndData(string prmFilePath, string prmFileName,string prmUrl, string[][] prmPostData, Encoding prmEnc, string prmFileDataName, string prmUserAgent, string prmContentType)
		{
			string result;
			// アップする内容の情報
			string boundary = Environment.TickCount.ToString();

			if (!File.Exists(prmFilePath))
			{
				prmFilePath = "";
			}

			if(prmFileName == "")
			{
				prmFileName = Path.GetFileName(prmFilePath);
			}

			HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(prmUrl);
			wr.CookieContainer = this.CookieContainer;
			wr.Method = "POST";
			wr.UserAgent = prmUserAgent;
			wr.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

			ServicePoint sp = wr.ServicePoint;
			if (sp == null)
			{
				sp = ServicePointManager.FindServicePoint(new Uri(prmUrl));
			}
			if (sp.Expect100Continue)
			{
				sp.Expect100Continue = false;
			}
			if (sp.ConnectionLimit != 10)
			{
				sp.ConnectionLimit = 10;
			}
			if (sp.MaxIdleTime != 1000)
			{
				sp.MaxIdleTime = 1000;
			}

			// "multipart/form-data; boundary=値"という形式で、HTTPリクエストヘッダにて
			// Content-Typeを指定し、boundaryの値を指定してください
			wr.ContentType = "multipart/form-data; boundary=" + boundary;

			//ポストデータ作成
			string InputPostData = "";
			// Each row supplies the name at [0] and the value at [1]; a shorter row throws
			// IndexOutOfRangeException.
			for (int i = 0; i < prmPostData.Length; i++)
			{
				// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
				InputPostData = InputPostData + "--" + boundary + "\r\n";
				InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmPostData[i][0] + "\"" + "\r\n\r\n";
				// 開発環境に合った文字コードでエンコード
				InputPostData = InputPostData + prmPostData[i][1] + "\r\n";
			}
			// "---"に続いて、Boundaryの値と"\r\n"続きます
			InputPostData = InputPostData + "--" + boundary + "\r\n";
			// ファイルデータ部分も送信

			InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmFileDataName + "\"; filename=\"" + prmFileName + "\"" + "\r\n";
			InputPostData = InputPostData + "Content-Type: " + prmContentType + "\r\n\r\n";

			// 文字コードをバイト型に変換
			byte[] InputPostData_Byte = prmEnc.GetBytes(InputPostData);

			// リクエストストリームに書き込むデータを作る
			// ファイル送信後に送りたいデータ
			InputPostData = "\r\n--" + boundary + "--\r\n";

			// 文字コードをバイト型に変換
			byte[] Last_InputPostData_Byte = prmEnc.GetBytes(InputPostData);

			// Streamを作成し、HttpWebRequestのデータを送信する前にヘッダ部分を送信
			if (File.Exists(prmFilePath))
			{
				using (FileStream fs = new FileStream(prmFilePath, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
				{
					// 送信を見越してContent-Lenghthをあらかじめセット
					wr.ContentLength = InputPostData_Byte.Length + Last_InputPostData_Byte.Length + fs.Length;

					// リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
					using (System.IO.Stream reqStream = wr.GetRequestStream())
					{
						// ファイルデータを事前に書き込む
						reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);

						// ファイルデータをストリーム区切りで書き込む
						byte[] buf = new byte[4096];

						// 1ストリーム分のバイト数
						int readSize = 0;
						//ストリーム分送る
						while (true)
						{
							readSize = fs.Read(buf, 0, buf.Length);
							if (readSize == 0)
							{
								break;
							}

							reqStream.Write(buf, 0, readSize);
						}

						// ファイルデータ送信後続けて送りたいデータを書き込む
						reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
					}// end using
				}
			}
			else
			{
				// 送信を見越してContent-Lenghthをあらかじめセット
				wr.ContentLength = InputPostData_Byte.Length + Last_InputPostData_Byte.Length;

				using (Stream reqStream = wr.GetRequestStream())
				{
					// ファイルデータを書き込む
					reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);

					// ファイルデータ送信後続けて送りたいデータを書き込む
					reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
				}// end using
			}

			// レスポンスを返してデータを取得
			HttpWebResponse res = (HttpWebResponse)wr.GetResponse();
			Stream resStream = res.GetResponseStream();

			using (StreamReader sr = new StreamReader(resStream, prmEnc))
			{
				result = sr.ReadToEnd();
			}

			return result;
		}

		/// <summary>
		/// Posts text fields and up to two files. The body is: text parts, the head of file part 1,
		/// file 1's bytes, a middle chunk (CRLF, boundary, head of part 2), file 2's bytes, then
		/// the tail. Which pieces are written depends on which of the two paths exist.
		/// </summary>
		public string UploadtwoFileAndData(string prmFilePath1, string prmFileName1, string prmFilePath2, string prmFileName2, string prmUrl, System.Collections.Specialized.NameValueCollection prmPostDataNv, Encoding prmEnc, string prmFileDataName1, string prmFileDataName2, string prmUserAgent, string prmContentType1, string prmContentType2, string prmReferer)
		{
			string result;

			string boundary = Environment.TickCount.ToString();

			// The name comes from the path even when that file is missing, because this overload
			// does not clear missing paths.
			if(prmFileName1 == "")
			{
				prmFileName1 = Path.GetFileName(prmFilePath1);
			}
			
			if(prmFileName2 == "")
			{
				prmFileName2 = Path.GetFileName(prmFilePath2);
			}


			HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(prmUrl);
			wr.CookieContainer = this.CookieContainer;
			wr.Method = "POST";
			wr.UserAgent = prmUserAgent;
			wr.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
			ServicePoint sp = wr.ServicePoint;
			if (sp == null)
			{
				sp = ServicePointManager.FindServicePoint(new Uri(prmUrl));
			}
			if (sp.Expect100Continue)
			{
				sp.Expect100Continue = false;
			}
			if (sp.ConnectionLimit != 10)
			{
				sp.ConnectionLimit = 10;
			}
			if (sp.MaxIdleTime != 1000)
			{
				sp.MaxIdleTime = 1000;
			}

			// "multipart/form-data; boundary=値"という形式で、HTTPリクエストヘッダにて
			// Content-Typeを指定し、boundaryの値を指定してください
			wr.ContentType = "multipart/form-data; boundary=" + boundary;
			// Referer is a restricted header and is set through the property.
			wr.Referer = prmReferer;

			//ポストデータ作成
			string InputPostData = "";
			for (int i = 0; i < prmPostDataNv.Count; i++)
			{
				// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
				InputPostData = InputPostData + "--" + boundary + "\r\n";
				InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmPostDataNv.GetKey(i) + "\"" + "\r\n\r\n";
				// 開発環境に合った文字コードでエンコード
				InputPostData = InputPostData + prmPostDataNv.Get(i) + "\r\n";
			}
			// "---"に続いて、Boundaryの値と"\r\n"続きます
			InputPostData = InputPostData + "--" + boundary + "\r\n";
			// ファイルデータ部分も送信

			InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmFileDataName1 + "\"; filename=\"" + prmFileName1 + "\"" + "\r\n";
			// Part 1 uses prmContentType1, and part 2 in the middle chunk uses prmContentType2.
			InputPostData = InputPostData + "Content-Type: " + prmContentType1 + "\r\n\r\n";

			// 文字コードをバイト型に変換
			byte[] InputPostData_Byte = prmEnc.GetBytes(InputPostData);

			// リクエストストリームに書き込むデータを作る
			// ファイル送信後に送りたいデータ
			InputPostData = "\r\n--" + boundary + "\r\n";
			// ファイルデータ部分の送信
			InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmFileDataName2 + "\"; filename=\"" + prmFileName2 + "\"" + "\r\n";
			// The middle chunk starts with CRLF, which ends file 1's bytes (or its empty body)
			// before part 2's boundary line.
			InputPostData = InputPostData + "Content-Type: " + prmContentType2 + "\r\n\r\n";


			// 文字コードをバイト型に変換
			byte[] Last_InputPostData_Byte_Middle = prmEnc.GetBytes(InputPostData);

			// リクエストストリームに書き込むデータを作る
			// ファイル送信後に送りたいデータ
			InputPostData = "\r\n--" + boundary + "--\r\n";

			// 文字コードをバイト型に変換
			byte[] Last_InputPostData_Byte = prmEnc.GetBytes(InputPostData);
			// Streamを作成し、HttpWebRequestのデータを送信する前にヘッダ部分を送信
			if (File.Exists(prmFilePath1) && !File.Exists(prmFilePath2))
			{
				// Only file 1 exists: part 2 is still sent, with its header from the middle chunk
				// and an empty body before the tail.
				using (FileStream fs = new FileStream(prmFilePath1, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
				{
					// 送信を見越してContent-Lenghthをあらかじめセット
					wr.ContentLength = InputPostData_Byte.Length + Last_InputPostData_Byte.Length + fs.Length + Last_InputPostData_Byte_Middle.Length;

					//リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
					using (System.IO.Stream reqStream = wr.GetRequestStream())
					{
						// ファイルデータを事前に書き込む
						reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);
						// ファイルデータをストリーム区切りで書き込む
						byte[] buf = new byte[4096];
						// 1ストリーム分のバイト数
						int readSize = 0;
						//ストリーム分送る
						while (true)
						{
							readSize = fs.Read(buf, 0, buf.Length);
							if (readSize == 0)
							{
								break;
							}

							reqStream.Write(buf, 0, readSize);
						}
						// ファイルデータ送信後続けて送りたいデータを書き込む
						reqStream.Write(Last_InputPostData_Byte_Middle, 0, Last_InputPostData_Byte_Middle.Length);
						// ファイルデータ送信後続けて送りたいデータを書き込む
						reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
					}// end using
				}
			}
			else if (!File.Exists(prmFilePath1) && File.Exists(prmFilePath2))
			{
				// Only file 2 exists: part 1 keeps its header but has no content, and the middle
				// chunk's leading CRLF closes it.
				using (FileStream fs = new FileStream(prmFilePath2, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
				{
					// 送信を見越してContent-Lenghthをあらかじめセット
					wr.ContentLength = InputPostData_Byte.Length + Last_InputPostData_Byte_Middle.Length + fs.Length + Last_InputPostData_Byte.Length;

					//リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
					using (System.IO.Stream reqStream = wr.GetRequestStream())
					{
						// ファイルデータを事前に書き込む
						reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);
						// ファイルデータ送信後続けて送りたいデータを書き込む
						reqStream.Write(Last_InputPostData_Byte_Middle, 0, Last_InputPostData_Byte_Middle.Length);

						// ファイルデータをストリーム区切りで書き込む
						byte[] buf = new byte[4096];

						// 1ストリーム分のバイト数
						int readSize = 0;
						//ストリーム分送る
						while (true)
						{
							readSize = fs.Read(buf, 0, buf.Length);
							if (readSize == 0)
							{
								break;
							}

							reqStream.Write(buf, 0, readSize);
						}

						// ファイルデータ送信後続けて送りたいデータを書き込む
						reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
					}// end using
				}
			}
			else if (File.Exists(prmFilePath1) && File.Exists(prmFilePath2))
			{
				// Both files exist: Content-Length is head + middle + tail + both file sizes, and
				// the writes below follow that same order.
				using (FileStream fs = new FileStream(prmFilePath1, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
				{
					// Both streams stay open for the whole write, so both files are locked for
					// reading until the body is complete.
					using (FileStream fs2 = new FileStream(prmFilePath2, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
					{
						// 送信を見越してContent-Lenghthをあらかじめセット
						wr.ContentLength = InputPostData_Byte.Length
							+ Last_InputPostData_Byte_Middle.Length
							+ Last_InputPostData_Byte.Length
							+ fs.Length + fs2.Length;

						//リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
						using (System.IO.Stream reqStream = wr.GetRequestStream())
						{
							// ファイルデータを事前に書き込む
							reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);

							// ファイルデータをストリーム区切りで書き込む
							byte[] buf = new byte[4096];

							// 1ストリーム分のバイト数
							int readSize = 0;
							//ストリーム分送る
							while (true)
							{
								readSize = fs.Read(buf, 0, buf.Length);
								if (readSize == 0)
								{
									break;
								}

								reqStream.Write(buf, 0, readSize);
							}

							// ファイルデータ送信後続けて送りたいデータを書き込む
							reqStream.Write(Last_InputPostData_Byte_Middle, 0, Last_InputPostData_Byte_Middle.Length);
							// ファイルデータをストリーム区切りで書き込む
							buf = new byte[4096];

							// 1ストリーム分のバイト数
							readSize = 0;
							//ストリーム分送る
							while (true)
							{
								// Second copy loop for file 2, written after the middle chunk has
								// opened part 2.
								readSize = fs2.Read(buf, 0, buf.Length);
								if (readSize == 0)
								{
									break;
								}

								reqStream.Write(buf, 0, readSize);
							}

							// ファイルデータ送信後続けて送りたいデータを書き込む
							reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
						}// end using
					}
				}
			}
			else
			{
				// 送信を見越してContent-Lenghthをあらかじめセット
				wr.ContentLength = InputPostData_Byte.Length + Last_InputPostData_Byte.Length;
				// Neither file exists: part 1 goes out empty and part 2 is left out entirely,
				// because the middle chunk is not written.
				using (Stream reqStream = wr.GetRequestStream())
				{
					// ファイルデータを書き込む
					reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);

					// ファイルデータ送信後続けて送りたいデータを書き込む
					reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
				}// end using

			}

			// レスポンスを返してデータを取得
			HttpWebResponse res = (HttpWebResponse)wr.GetResponse();
			Stream resStream = res.GetResponseStream();

			using (StreamReader sr = new StreamReader(resStream, prmEnc))
			{
				result = sr.ReadToEnd();
			}

			return result;
		}

		/// <summary>
		/// Two-file upload that can split repeated keys into separate parts. It adds empty file
		/// placeholders, named by prmFileDataNames, between the text fields and file 1.
		/// </summary>
		public string UploadtwoFileAndData(string prmFilePath1, string prmFileName1, string prmFilePath2, string prmFileName2, string prmUrl, System.Collections.Specialized.NameValueCollection prmPostDataNv, Encoding prmEnc, string prmFileDataName1, string prmFileDataName2, string prmUserAgent, string prmContentType1, string prmContentType2, string prmReferer, bool prmSeparate, params string[] prmFileDataNames)
		{
			string result;

			string boundary = Environment.TickCount.ToString();

			if (prmFileName1 == "")
			{
				prmFileName1 = Path.GetFileName(prmFilePath1);
			}

			if (prmFileName2 == "")
			{
				prmFileName2 = Path.GetFileName(prmFilePath2);
			}


			HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(prmUrl);
			wr.CookieContainer = this.CookieContainer;
			wr.Method = "POST";
			wr.UserAgent = prmUserAgent;
			wr.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
			ServicePoint sp = wr.ServicePoint;
			if (sp == null)
			{
				sp = ServicePointManager.FindServicePoint(new Uri(prmUrl));
			}
			if (sp.Expect100Continue)
			{
				sp.Expect100Continue = false;
			}
			if (sp.ConnectionLimit != 10)
			{
				sp.ConnectionLimit = 10;
			}
			if (sp.MaxIdleTime != 1000)
			{
				sp.MaxIdleTime = 1000;
			}

			// "multipart/form-data; boundary=値"という形式で、HTTPリクエストヘッダにて
			// Content-Typeを指定し、boundaryの値を指定してください
			wr.ContentType = "multipart/form-data; boundary=" + boundary;
			wr.Referer = prmReferer;

			//ポストデータ作成
			string InputPostData = "";
			for (int i = 0; i < prmPostDataNv.Count; i++)
			{
				if (prmSeparate)
				{
					string[] values = prmPostDataNv.GetValues(i) ?? new string[] { null };
					for (int j = 0; j < values.Length; j++)
					{
						// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
						InputPostData = InputPostData + "--" + boundary + "\r\n";
						InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmPostDataNv.GetKey(i) + "\"" + "\r\n\r\n";
						// 開発環境に合った文字コードでエンコード
						InputPostData = InputPostData + values[j] + "\r\n";
					}
				}
				else
				{
					// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
					InputPostData = InputPostData + "--" + boundary + "\r\n";
					InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmPostDataNv.GetKey(i) + "\"" + "\r\n\r\n";
					// 開発環境に合った文字コードでエンコード
					InputPostData = InputPostData + prmPostDataNv.Get(i) + "\r\n";
				}
			}

			// Each placeholder name becomes a file part with filename "" and no content. The three
			// CRLFs after the Content-Type are the end of that header line, the blank line, and
			// the line break before the next boundary.
			for (int i = 0; i < prmFileDataNames.Length; i++)
			{
				// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
				InputPostData = InputPostData + "--" + boundary + "\r\n";
				// The placeholders are written in array order; an empty params array adds none.
				InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmFileDataNames[i] + "\"; filename=\"\"" + "\r\n";
				InputPostData += "Content-Type: application/octet-stream\r\n\r\n\r\n";
			}

			// "---"に続いて、Boundaryの値と"\r\n"続きます
			InputPostData = InputPostData + "--" + boundary + "\r\n";
			// ファイルデータ部分も送信

			InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmFileDataName1 + "\"; filename=\"" + prmFileName1 + "\"" + "\r\n";
			InputPostData = InputPostData + "Content-Type: " + prmContentType1 + "\r\n\r\n";

			// 文字コードをバイト型に変換
			byte[] InputPostData_Byte = prmEnc.GetBytes(InputPostData);

			// リクエストストリームに書き込むデータを作る
			// ファイル送信後に送りたいデータ
			InputPostData = "\r\n--" + boundary + "\r\n";
			// ファイルデータ部分の送信
			InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmFileDataName2 + "\"; filename=\"" + prmFileName2 + "\"" + "\r\n";
			InputPostData = InputPostData + "Content-Type: " + prmContentType2 + "\r\n\r\n";


			// 文字コードをバイト型に変換
			byte[] Last_InputPostData_Byte_Middle = prmEnc.GetBytes(InputPostData);

			// リクエストストリームに書き込むデータを作る
			// ファイル送信後に送りたいデータ
			InputPostData = "\r\n--" + boundary + "--\r\n";

			// 文字コードをバイト型に変換
			byte[] Last_InputPostData_Byte = prmEnc.GetBytes(InputPostData);
			// Streamを作成し、HttpWebRequestのデータを送信する前にヘッダ部分を送信
			if (File.Exists(prmFilePath1) && !File.Exists(prmFilePath2))
			{
				// Same four cases as the overload above; the placeholders are already inside the
				// head chunk, so they are sent in every case.
				using (FileStream fs = new FileStream(prmFilePath1, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
				{
					// 送信を見越してContent-Lenghthをあらかじめセット
					wr.ContentLength = InputPostData_Byte.Length + Last_InputPostData_Byte.Length + fs.Length + Last_InputPostData_Byte_Middle.Length;

					//リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
					using (System.IO.Stream reqStream = wr.GetRequestStream())
					{
						// ファイルデータを事前に書き込む
						reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);
						// ファイルデータをストリーム区切りで書き込む
						byte[] buf = new byte[4096];
						// 1ストリーム分のバイト数
						int readSize = 0;
						//ストリーム分送る
						while (true)
						{
							readSize = fs.Read(buf, 0, buf.Length);
							if (readSize == 0)
							{
								break;
							}

							reqStream.Write(buf, 0, readSize);
						}
						// ファイルデータ送信後続けて送りたいデータを書き込む
						reqStream.Write(Last_InputPostData_Byte_Middle, 0, Last_InputPostData_Byte_Middle.Length);
						// ファイルデータ送信後続けて送りたいデータを書き込む
						reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
					}// end using
				}
			}
			else if (!File.Exists(prmFilePath1) && File.Exists(prmFilePath2))
			{
				using (FileStream fs = new FileStream(prmFilePath2, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
				{
					// 送信を見越してContent-Lenghthをあらかじめセット
					wr.ContentLength = InputPostData_Byte.Length + Last_InputPostData_Byte_Middle.Length + fs.Length + Last_InputPostData_Byte.Length;

					//リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
					using (System.IO.Stream reqStream = wr.GetRequestStream())
					{
						// ファイルデータを事前に書き込む
						reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);
						// ファイルデータ送信後続けて送りたいデータを書き込む
						reqStream.Write(Last_InputPostData_Byte_Middle, 0, Last_InputPostData_Byte_Middle.Length);

						// ファイルデータをストリーム区切りで書き込む
						byte[] buf = new byte[4096];

						// 1ストリーム分のバイト数
						int readSize = 0;
						//ストリーム分送る
						while (true)
						{
							readSize = fs.Read(buf, 0, buf.Length);
							if (readSize == 0)
							{
								break;
							}

							reqStream.Write(buf, 0, readSize);
						}

						// ファイルデータ送信後続けて送りたいデータを書き込む
						reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
					}// end using
				}
			}
			else if (File.Exists(prmFilePath1) && File.Exists(prmFilePath2))
			{
				// Both files exist: head, file 1, middle, file 2, tail, matching the
				// Content-Length sum.
				using (FileStream fs = new FileStream(prmFilePath1, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
				{
					using (FileStream fs2 = new FileStream(prmFilePath2, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
					{
						// 送信を見越してContent-Lenghthをあらかじめセット
						wr.ContentLength = InputPostData_Byte.Length
							+ Last_InputPostData_Byte_Middle.Length
							+ Last_InputPostData_Byte.Length
							+ fs.Length + fs2.Length;

						//リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
						using (System.IO.Stream reqStream = wr.GetRequestStream())
						{
							// ファイルデータを事前に書き込む
							reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);

							// ファイルデータをストリーム区切りで書き込む
							byte[] buf = new byte[4096];

							// 1ストリーム分のバイト数
							int readSize = 0;
							//ストリーム分送る
							while (true)
							{
								readSize = fs.Read(buf, 0, buf.Length);
								if (readSize == 0)
								{
									break;
								}

								reqStream.Write(buf, 0, readSize);
							}

							// ファイルデータ送信後続けて送りたいデータを書き込む
							reqStream.Write(Last_InputPostData_Byte_Middle, 0, Last_InputPostData_Byte_Middle.Length);
							// ファイルデータをストリーム区切りで書き込む
							buf = new byte[4096];

							// 1ストリーム分のバイト数
							readSize = 0;
							//ストリーム分送る
							while (true)
							{
								readSize = fs2.Read(buf, 0, buf.Length);
								if (readSize == 0)
								{
									break;
								}

								reqStream.Write(buf, 0, readSize);
							}

							// ファイルデータ送信後続けて送りたいデータを書き込む
							reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
						}// end using
					}
				}
			}
			else
			{
				// 送信を見越してContent-Lenghthをあらかじめセット
				wr.ContentLength = InputPostData_Byte.Length + Last_InputPostData_Byte.Length;
				using (Stream reqStream = wr.GetRequestStream())
				{
					// ファイルデータを書き込む
					reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);

					// ファイルデータ送信後続けて送りたいデータを書き込む
					reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
				}// end using

			}

			// レスポンスを返してデータを取得
			HttpWebResponse res = (HttpWebResponse)wr.GetResponse();
			Stream resStream = res.GetResponseStream();

			using (StreamReader sr = new StreamReader(resStream, prmEnc))
			{
				result = sr.ReadToEnd();
			}

			return result;
		}

		/// <summary>
		/// Single-file upload that first adds prmCookies to the shared cookie container and also
		/// sends a Referer.
		/// </summary>
		public string UploadFileAndData(string prmFilePath, string prmFileName,string prmUrl, System.Collections.Specialized.NameValueCollection prmPostDataNv, Encoding prmEnc, string prmFileDataName, string prmUserAgent, string prmContentType, string prmReferer, CookieCollection prmCookies)
		{
			string result;
			// アップする内容の情報
			string boundary = Environment.TickCount.ToString();

			if (!File.Exists(prmFilePath))
			{
				prmFilePath = "";
			}

			if(prmFileName == "")
			{
				prmFileName = Path.GetFileName(prmFilePath);
			}

			HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(prmUrl);
			wr.CookieContainer = this.CookieContainer;
			wr.Method = "POST";
			wr.UserAgent = prmUserAgent;
			wr.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

			ServicePoint sp = wr.ServicePoint;
			if (sp == null)
			{
				sp = ServicePointManager.FindServicePoint(new Uri(prmUrl));
			}
			if (sp.Expect100Continue)
			{
				sp.Expect100Continue = false;
			}
			if (sp.ConnectionLimit != 10)
			{
				sp.ConnectionLimit = 10;
			}
			if (sp.MaxIdleTime != 1000)
			{
				sp.MaxIdleTime = 1000;
			}

			// "multipart/form-data; boundary=値"という形式で、HTTPリクエストヘッダにて
			// Content-Typeを指定し、boundaryの値を指定してください
			wr.ContentType = "multipart/form-data; boundary=" + boundary;
			wr.Referer = prmReferer;
			// Each cookie joins the instance container and is sent on later requests to matching
			// URLs as well. CookieContainer.Add throws for a cookie without a Domain.
			wr.CookieContainer.Add(prmCookies);

			//ポストデータ作成
			string InputPostData = "";
			for (int i = 0; i < prmPostDataNv.Count; i++)
			{
				// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
				InputPostData = InputPostData + "--" + boundary + "\r\n";
				InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmPostDataNv.GetKey(i) + "\"" + "\r\n\r\n";
				// 開発環境に合った文字コードでエンコード
				InputPostData = InputPostData + prmPostDataNv.Get(i) + "\r\n";
			}
			// "---"に続いて、Boundaryの値と"\r\n"続きます
			InputPostData = InputPostData + "--" + boundary + "\r\n";
			// ファイルデータ部分も送信

			InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmFileDataName + "\"; filename=\"" + prmFileName + "\"" + "\r\n";
			InputPostData = InputPostData + "Content-Type: " + prmContentType + "\r\n\r\n";

			// 文字コードをバイト型に変換
			byte[] InputPostData_Byte = prmEnc.GetBytes(InputPostData);

			// リクエストストリームに書き込むデータを作る
			// ファイル送信後に送りたいデータ
			InputPostData = "\r\n--" + boundary + "--\r\n";

			// 文字コードをバイト型に変換
			byte[] Last_InputPostData_Byte = prmEnc.GetBytes(InputPostData);

			// Streamを作成し、HttpWebRequestのデータを送信する前にヘッダ部分を送信
			if (File.Exists(prmFilePath))
			{
				// Layout and length calculation are the same as in the other single-file
				// overloads.
				using (FileStream fs = new FileStream(prmFilePath, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
				{
					// 送信を見越してContent-Lenghthをあらかじめセット
					wr.ContentLength = InputPostData_Byte.Length + Last_InputPostData_Byte.Length + fs.Length;

					// リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
					using (System.IO.Stream reqStream = wr.GetRequestStream())
					{
						// ファイルデータを事前に書き込む
						reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);

						// ファイルデータをストリーム区切りで書き込む
						byte[] buf = new byte[4096];

						// 1ストリーム分のバイト数
						int readSize = 0;
						//ストリーム分送る
						while (true)
						{
							readSize = fs.Read(buf, 0, buf.Length);
							if (readSize == 0)
							{
								break;
							}

							reqStream.Write(buf, 0, readSize);
						}

						// ファイルデータ送信後続けて送りたいデータを書き込む
						reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
					}// end using
				}
			}
			else
			{
				// 送信を見越してContent-Lenghthをあらかじめセット
				wr.ContentLength = InputPostData_Byte.Length + Last_InputPostData_Byte.Length;

				using (Stream reqStream = wr.GetRequestStream())
				{
					// ファイルデータを書き込む
					reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);

					// ファイルデータ送信後続けて送りたいデータを書き込む
					reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
				}// end using
			}

			// レスポンスを返してデータを取得
			HttpWebResponse res = (HttpWebResponse)wr.GetResponse();
			Stream resStream = res.GetResponseStream();

			using (StreamReader sr = new StreamReader(resStream, prmEnc))
			{
				result = sr.ReadToEnd();
			}

			return result;
		}


		/// <summary>
		/// Single-file upload that first sends three empty file parts, each with its own name and
		/// content type, and then the real file part.
		/// </summary>
		public string UploadFileAndData(string prmFilePath, string prmFileName, string prmUrl, System.Collections.Specialized.NameValueCollection prmPostDataNv, Encoding prmEnc, string prmFileDataName, string prmUserAgent, string prmContentType, string prmReferer, string prmFileDataName1, string prmContentType1, string prmFileDataName2, string prmContentType2, string prmFileDataName3, string prmContentType3)
		{
			// This overload uses a fixed boundary string instead of the tick count, so every
			// request uses the same delimiter. The form values and the file must never contain it.
			string result;
			// アップする内容の情報
			string boundary = "---------------------------7daad30b0640";

			if (!File.Exists(prmFilePath))
			{
				prmFilePath = "";
			}

			if(prmFileName == "")
			{
				prmFileName = Path.GetFileName(prmFilePath);
			}

			HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(prmUrl);
			wr.CookieContainer = this.CookieContainer;
			wr.Method = "POST";
			wr.UserAgent = prmUserAgent;
			wr.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

			ServicePoint sp = wr.ServicePoint;
			if (sp == null)
			{
				sp = ServicePointManager.FindServicePoint(new Uri(prmUrl));
			}
			if (sp.Expect100Continue)
			{
				sp.Expect100Continue = false;
			}
			if (sp.ConnectionLimit != 10)
			{
				sp.ConnectionLimit = 10;
			}
			if (sp.MaxIdleTime != 1000)
			{
				sp.MaxIdleTime = 1000;
			}

			// "multipart/form-data; boundary=値"という形式で、HTTPリクエストヘッダにて
			// Content-Typeを指定し、boundaryの値を指定してください
			wr.ContentType = "multipart/form-data; boundary=" + boundary;
			wr.Referer = prmReferer;

			//ポストデータ作成
			string InputPostData = "";
			for (int i = 0; i < prmPostDataNv.Count; i++)
			{
				// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
				InputPostData = InputPostData + "--" + boundary + "\r\n";
				InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmPostDataNv.GetKey(i) + "\"" + "\r\n\r\n";
				// 開発環境に合った文字コードでエンコード
				InputPostData = InputPostData + prmPostDataNv.Get(i) + "\r\n";
			}

			// "---"に続いて、Boundaryの値と"\r\n"続きます
			InputPostData = InputPostData + "--" + boundary + "\r\n";
			// ファイルデータ部分も送信
			InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmFileDataName1 + "\"; filename=\"\"" + "\r\n";
			// After the blank line that ends this header, the extra CRLF below closes an empty
			// body before the next boundary.
			InputPostData = InputPostData + "Content-Type: " + prmContentType1 + "\r\n\r\n";
			// This CRLF is the separator before the next '--' boundary line, which leaves the
			// part's content empty.
			InputPostData = InputPostData + "\r\n";

			// "---"に続いて、Boundaryの値と"\r\n"続きます
			InputPostData = InputPostData + "--" + boundary + "\r\n";
			// ファイルデータ部分も送信
			InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmFileDataName2 + "\"; filename=\"\"" + "\r\n";
			InputPostData = InputPostData + "Content-Type: " + prmContentType2 + "\r\n\r\n";
			InputPostData = InputPostData + "\r\n";

			// "---"に続いて、Boundaryの値と"\r\n"続きます
			InputPostData = InputPostData + "--" + boundary + "\r\n";
			// ファイルデータ部分も送信
			InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmFileDataName3 + "\"; filename=\"\"" + "\r\n";
			InputPostData = InputPostData + "Content-Type: " + prmContentType3 + "\r\n\r\n";
			InputPostData = InputPostData + "\r\n";


			// "---"に続いて、Boundaryの値と"\r\n"続きます
			InputPostData = InputPostData + "--" + boundary + "\r\n";
			// ファイルデータ部分も送信

			InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmFileDataName + "\"; filename=\"" + prmFileName + "\"" + "\r\n";
			// The real file part is last before the tail, so its bytes are followed directly by
			// 'CRLF--boundary--CRLF'.
			InputPostData = InputPostData + "Content-Type: " + prmContentType + "\r\n\r\n";

			// 文字コードをバイト型に変換
			byte[] InputPostData_Byte = prmEnc.GetBytes(InputPostData);

			// リクエストストリームに書き込むデータを作る
			// ファイル送信後に送りたいデータ
			InputPostData = "\r\n--" + boundary + "--\r\n";

			// 文字コードをバイト型に変換
			byte[] Last_InputPostData_Byte = prmEnc.GetBytes(InputPostData);

			// Streamを作成し、HttpWebRequestのデータを送信する前にヘッダ部分を送信
			if (File.Exists(prmFilePath))
			{
				// Content-Length covers the head chunk, with all three empty parts, plus the file
				// and the tail.
				using (FileStream fs = new FileStream(prmFilePath, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
				{
					// 送信を見越してContent-Lenghthをあらかじめセット
					wr.ContentLength = InputPostData_Byte.Length + Last_InputPostData_Byte.Length + fs.Length;

					// リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
					using (System.IO.Stream reqStream = wr.GetRequestStream())
					{
						// ファイルデータを事前に書き込む
						reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);

						// ファイルデータをストリーム区切りで書き込む
						byte[] buf = new byte[4096];

						// 1ストリーム分のバイト数
						int readSize = 0;
						//ストリーム分送る
						while (true)
						{
							readSize = fs.Read(buf, 0, buf.Length);
							if (readSize == 0)
							{
								break;
							}

							reqStream.Write(buf, 0, readSize);
						}

						// ファイルデータ送信後続けて送りたいデータを書き込む
						reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
					}// end using
				}
			}
			else
			{
				// 送信を見越してContent-Lenghthをあらかじめセット
				wr.ContentLength = InputPostData_Byte.Length + Last_InputPostData_Byte.Length;

				using (Stream reqStream = wr.GetRequestStream())
				{
					// ファイルデータを書き込む
					reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);

					// ファイルデータ送信後続けて送りたいデータを書き込む
					reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
				}// end using
			}

			// レスポンスを返してデータを取得
			HttpWebResponse res = (HttpWebResponse)wr.GetResponse();
			Stream resStream = res.GetResponseStream();

			using (StreamReader sr = new StreamReader(resStream, prmEnc))
			{
				result = sr.ReadToEnd();
			}

			return result;
		}


		/// <summary>
		/// Single-file upload with a fixed boundary, a Referer, and any number of empty file
		/// placeholders placed before the real file part.
		/// </summary>
		public string UploadFileAndData(string prmFilePath, string prmFileName, string prmUrl, System.Collections.Specialized.NameValueCollection prmPostDataNv, Encoding prmEnc, string prmFileDataName, string prmUserAgent, string prmContentType, string prmReferer, params string[] prmFileDataNames)
		{
			string result;
			// アップする内容の情報
			string boundary = "---------------------------7daad30b0640";

			if (!File.Exists(prmFilePath))
			{
				prmFilePath = "";
			}

			if(prmFileName == "")
			{
				prmFileName = Path.GetFileName(prmFilePath);
			}

			HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(prmUrl);
			wr.CookieContainer = this.CookieContainer;
			wr.Method = "POST";
			wr.UserAgent = prmUserAgent;
			wr.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

			ServicePoint sp = wr.ServicePoint;
			if (sp == null)
			{
				sp = ServicePointManager.FindServicePoint(new Uri(prmUrl));
			}
			if (sp.Expect100Continue)
			{
				sp.Expect100Continue = false;
			}
			if (sp.ConnectionLimit != 10)
			{
				sp.ConnectionLimit = 10;
			}
			if (sp.MaxIdleTime != 1000)
			{
				sp.MaxIdleTime = 1000;
			}

			// "multipart/form-data; boundary=値"という形式で、HTTPリクエストヘッダにて
			// Content-Typeを指定し、boundaryの値を指定してください
			wr.ContentType = "multipart/form-data; boundary=" + boundary;
			wr.Referer = prmReferer;

			//ポストデータ作成
			string InputPostData = "";
			for (int i = 0; i < prmPostDataNv.Count; i++)
			{
				// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
				InputPostData = InputPostData + "--" + boundary + "\r\n";
				InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmPostDataNv.GetKey(i) + "\"" + "\r\n\r\n";
				// 開発環境に合った文字コードでエンコード
				InputPostData = InputPostData + prmPostDataNv.Get(i) + "\r\n";
			}

			

			// Each name in prmFileDataNames adds an empty file part with filename "" and
			// Content-Type application/octet-stream.
			for (int i = 0; i < prmFileDataNames.Length; i++)
			{
				// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
				InputPostData = InputPostData + "--" + boundary + "\r\n";
				InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmFileDataNames[i] + "\"; filename=\"\"" + "\r\n";
				InputPostData += "Content-Type: application/octet-stream\r\n\r\n\r\n";

			}
			// "---"に続いて、Boundaryの値と"\r\n"続きます
			InputPostData = InputPostData + "--" + boundary + "\r\n";
			// ファイルデータ部分も送信

			InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmFileDataName + "\"; filename=\"" + prmFileName + "\"" + "\r\n";
			InputPostData = InputPostData + "Content-Type: " + prmContentType + "\r\n\r\n";

			// 文字コードをバイト型に変換
			byte[] InputPostData_Byte = prmEnc.GetBytes(InputPostData);

			// リクエストストリームに書き込むデータを作る
			// ファイル送信後に送りたいデータ
			InputPostData = "\r\n--" + boundary + "--\r\n";

			// 文字コードをバイト型に変換
			byte[] Last_InputPostData_Byte = prmEnc.GetBytes(InputPostData);

			// Streamを作成し、HttpWebRequestのデータを送信する前にヘッダ部分を送信
			if (File.Exists(prmFilePath))
			{
				// The placeholders are inside InputPostData_Byte, so they count toward
				// Content-Length in both branches.
				using (FileStream fs = new FileStream(prmFilePath, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
				{
					// 送信を見越してContent-Lenghthをあらかじめセット
					wr.ContentLength = InputPostData_Byte.Length + Last_InputPostData_Byte.Length + fs.Length;

					// リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
					using (System.IO.Stream reqStream = wr.GetRequestStream())
					{
						// ファイルデータを事前に書き込む
						reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);

						// ファイルデータをストリーム区切りで書き込む
						byte[] buf = new byte[4096];

						// 1ストリーム分のバイト数
						int readSize = 0;
						//ストリーム分送る
						while (true)
						{
							readSize = fs.Read(buf, 0, buf.Length);
							if (readSize == 0)
							{
								break;
							}

							reqStream.Write(buf, 0, readSize);
						}

						// ファイルデータ送信後続けて送りたいデータを書き込む
						reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
					}// end using
				}
			}
			else
			{
				// 送信を見越してContent-Lenghthをあらかじめセット
				wr.ContentLength = InputPostData_Byte.Length + Last_InputPostData_Byte.Length;

				using (Stream reqStream = wr.GetRequestStream())
				{
					// ファイルデータを書き込む
					reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);

					// ファイルデータ送信後続けて送りたいデータを書き込む
					reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
				}// end using
			}

			// レスポンスを返してデータを取得
			HttpWebResponse res = (HttpWebResponse)wr.GetResponse();
			Stream resStream = res.GetResponseStream();

			using (StreamReader sr = new StreamReader(resStream, prmEnc))
			{
				result = sr.ReadToEnd();
			}

			return result;
		}

		/// <summary>
		/// Like the overload above, with prmSeparate for repeated keys and a CredentialCache, and
		/// the request is built through GetWebRequest.
		/// </summary>
		public string UploadFileAndData(string prmFilePath, string prmFileName, string prmUrl, System.Collections.Specialized.NameValueCollection prmPostDataNv, Encoding prmEnc, string prmFileDataName, string prmUserAgent, string prmContentType, string prmReferer, bool prmSeparate, CredentialCache prmCredentialCache, params string[] prmFileDataNames)
		{
			string result;
			// アップする内容の情報
			string boundary = "---------------------------7daad30b0640";

			if (!File.Exists(prmFilePath))
			{
				prmFilePath = "";
			}

			if (prmFileName == "")
			{
				prmFileName = Path.GetFileName(prmFilePath);
			}

			Uri url = new Uri(prmUrl);
			// GetWebRequest already assigns the shared CookieContainer, the timeout, Accept
			// headers and the redirect flag, so none of those are set again here.
			HttpWebRequest wr = (HttpWebRequest)GetWebRequest(url);
			wr.Method = "POST";
			wr.UserAgent = prmUserAgent;
			wr.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

			ServicePoint sp = wr.ServicePoint;
			if (sp == null)
			{
				sp = ServicePointManager.FindServicePoint(new Uri(prmUrl));
			}
			if (sp.Expect100Continue)
			{
				sp.Expect100Continue = false;
			}
			if (sp.ConnectionLimit != 10)
			{
				sp.ConnectionLimit = 10;
			}
			if (sp.MaxIdleTime != 1000)
			{
				sp.MaxIdleTime = 1000;
			}

			// "multipart/form-data; boundary=値"という形式で、HTTPリクエストヘッダにて
			// Content-Typeを指定し、boundaryの値を指定してください
			wr.ContentType = "multipart/form-data; boundary=" + boundary;
			wr.Referer = prmReferer;
			// The credentials apply when the server issues an authentication challenge for this
			// URL.
			wr.Credentials = prmCredentialCache;

			//ポストデータ作成
			string InputPostData = "";
			for (int i = 0; i < prmPostDataNv.Count; i++)
			{
				if (prmSeparate)
				{
					string[] values = prmPostDataNv.GetValues(i) ?? new string[] { null };
					for (int j = 0; j < values.Length; j++)
					{
						// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
						InputPostData = InputPostData + "--" + boundary + "\r\n";
						InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmPostDataNv.GetKey(i) + "\"" + "\r\n\r\n";
						// 開発環境に合った文字コードでエンコード
						InputPostData = InputPostData + values[j] + "\r\n";
					}
				}
				else
				{
					// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
					InputPostData = InputPostData + "--" + boundary + "\r\n";
					InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmPostDataNv.GetKey(i) + "\"" + "\r\n\r\n";
					// 開発環境に合った文字コードでエンコード
					InputPostData = InputPostData + prmPostDataNv.Get(i) + "\r\n";
				}
			}

			// Placeholders come after all text parts and before the real file part.
			for (int i = 0; i < prmFileDataNames.Length; i++)
			{
				// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
				InputPostData = InputPostData + "--" + boundary + "\r\n";
				InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmFileDataNames[i] + "\"; filename=\"\"" + "\r\n";
				InputPostData += "Content-Type: application/octet-stream\r\n\r\n\r\n";

			}
			// "---"に続いて、Boundaryの値と"\r\n"続きます
			InputPostData = InputPostData + "--" + boundary + "\r\n";
			// ファイルデータ部分も送信

			InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmFileDataName + "\"; filename=\"" + prmFileName + "\"" + "\r\n";
			InputPostData = InputPostData + "Content-Type: " + prmContentType + "\r\n\r\n";

			// 文字コードをバイト型に変換
			byte[] InputPostData_Byte = prmEnc.GetBytes(InputPostData);

			// リクエストストリームに書き込むデータを作る
			// ファイル送信後に送りたいデータ
			InputPostData = "\r\n--" + boundary + "--\r\n";

			// 文字コードをバイト型に変換
			byte[] Last_InputPostData_Byte = prmEnc.GetBytes(InputPostData);

			// Streamを作成し、HttpWebRequestのデータを送信する前にヘッダ部分を送信
			if (File.Exists(prmFilePath))
			{
				using (FileStream fs = new FileStream(prmFilePath, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
				{
					// 送信を見越してContent-Lenghthをあらかじめセット
					wr.ContentLength = InputPostData_Byte.Length + Last_InputPostData_Byte.Length + fs.Length;

					// リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
					using (System.IO.Stream reqStream = wr.GetRequestStream())
					{
						// ファイルデータを事前に書き込む
						reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);

						// ファイルデータをストリーム区切りで書き込む
						byte[] buf = new byte[4096];

						// 1ストリーム分のバイト数
						int readSize = 0;
						//ストリーム分送る
						while (true)
						{
							readSize = fs.Read(buf, 0, buf.Length);
							if (readSize == 0)
							{
								break;
							}

							reqStream.Write(buf, 0, readSize);
						}

						// ファイルデータ送信後続けて送りたいデータを書き込む
						reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
					}// end using
				}
			}
			else
			{
				// 送信を見越してContent-Lenghthをあらかじめセット
				wr.ContentLength = InputPostData_Byte.Length + Last_InputPostData_Byte.Length;

				using (Stream reqStream = wr.GetRequestStream())
				{
					// ファイルデータを書き込む
					reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);

					// ファイルデータ送信後続けて送りたいデータを書き込む
					reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
				}// end using
			}

			// レスポンスを返してデータを取得
			HttpWebResponse res = (HttpWebResponse)wr.GetResponse();
			Stream resStream = res.GetResponseStream();

			using (StreamReader sr = new StreamReader(resStream, prmEnc))
			{
				result = sr.ReadToEnd();
			}

			return result;
		}

		/// <summary>
		/// Same as the overload above but built with WebRequest.Create and without credentials, so
		/// the GetWebRequest defaults are absent.
		/// </summary>
		public string UploadFileAndData(string prmFilePath, string prmFileName, string prmUrl, System.Collections.Specialized.NameValueCollection prmPostDataNv, Encoding prmEnc, string prmFileDataName, string prmUserAgent, string prmContentType, string prmReferer, bool prmSeparate, params string[] prmFileDataNames)
		{
			string result;
			// アップする内容の情報
			string boundary = "---------------------------7daad30b0640";

			if (!File.Exists(prmFilePath))
			{
				prmFilePath = "";
			}

			if(prmFileName == "")
			{
				prmFileName = Path.GetFileName(prmFilePath);
			}

			HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(prmUrl);
			wr.CookieContainer = this.CookieContainer;
			wr.Method = "POST";
			wr.UserAgent = prmUserAgent;
			wr.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

			ServicePoint sp = wr.ServicePoint;
			if (sp == null)
			{
				sp = ServicePointManager.FindServicePoint(new Uri(prmUrl));
			}
			if (sp.Expect100Continue)
			{
				sp.Expect100Continue = false;
			}
			if (sp.ConnectionLimit != 10)
			{
				sp.ConnectionLimit = 10;
			}
			if (sp.MaxIdleTime != 1000)
			{
				sp.MaxIdleTime = 1000;
			}

			// "multipart/form-data; boundary=値"という形式で、HTTPリクエストヘッダにて
			// Content-Typeを指定し、boundaryの値を指定してください
			wr.ContentType = "multipart/form-data; boundary=" + boundary;
			wr.Referer = prmReferer;

			//ポストデータ作成
			string InputPostData = "";
			for (int i = 0; i < prmPostDataNv.Count; i++)
			{
				if (prmSeparate)
				{
					string[] values = prmPostDataNv.GetValues(i) ?? new string[] { null };
					for (int j = 0; j < values.Length; j++)
					{
						// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
						InputPostData = InputPostData + "--" + boundary + "\r\n";
						InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmPostDataNv.GetKey(i) + "\"" + "\r\n\r\n";
						// 開発環境に合った文字コードでエンコード
						InputPostData = InputPostData + values[j] + "\r\n";
					}
				}
				else
				{
					// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
					InputPostData = InputPostData + "--" + boundary + "\r\n";
					InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmPostDataNv.GetKey(i) + "\"" + "\r\n\r\n";
					// 開発環境に合った文字コードでエンコード
					InputPostData = InputPostData + prmPostDataNv.Get(i) + "\r\n";
				}
			}

			// Each placeholder part is header, blank line, and an empty body ended by CRLF.
			for (int i = 0; i < prmFileDataNames.Length; i++)
			{
				// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
				InputPostData = InputPostData + "--" + boundary + "\r\n";
				InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmFileDataNames[i] + "\"; filename=\"\"" + "\r\n";
				InputPostData += "Content-Type: application/octet-stream\r\n\r\n\r\n";

			}
			// "---"に続いて、Boundaryの値と"\r\n"続きます
			InputPostData = InputPostData + "--" + boundary + "\r\n";
			// ファイルデータ部分も送信

			InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmFileDataName + "\"; filename=\"" + prmFileName + "\"" + "\r\n";
			InputPostData = InputPostData + "Content-Type: " + prmContentType + "\r\n\r\n";

			// 文字コードをバイト型に変換
			byte[] InputPostData_Byte = prmEnc.GetBytes(InputPostData);

			// リクエストストリームに書き込むデータを作る
			// ファイル送信後に送りたいデータ
			InputPostData = "\r\n--" + boundary + "--\r\n";

			// 文字コードをバイト型に変換
			byte[] Last_InputPostData_Byte = prmEnc.GetBytes(InputPostData);

			// Streamを作成し、HttpWebRequestのデータを送信する前にヘッダ部分を送信
			if (File.Exists(prmFilePath))
			{
				using (FileStream fs = new FileStream(prmFilePath, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
				{
					// 送信を見越してContent-Lenghthをあらかじめセット
					wr.ContentLength = InputPostData_Byte.Length + Last_InputPostData_Byte.Length + fs.Length;

					// リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
					using (System.IO.Stream reqStream = wr.GetRequestStream())
					{
						// ファイルデータを事前に書き込む
						reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);

						// ファイルデータをストリーム区切りで書き込む
						byte[] buf = new byte[4096];

						// 1ストリーム分のバイト数
						int readSize = 0;
						//ストリーム分送る
						while (true)
						{
							readSize = fs.Read(buf, 0, buf.Length);
							if (readSize == 0)
							{
								break;
							}

							reqStream.Write(buf, 0, readSize);
						}

						// ファイルデータ送信後続けて送りたいデータを書き込む
						reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
					}// end using
				}
			}
			else
			{
				// 送信を見越してContent-Lenghthをあらかじめセット
				wr.ContentLength = InputPostData_Byte.Length + Last_InputPostData_Byte.Length;

				using (Stream reqStream = wr.GetRequestStream())
				{
					// ファイルデータを書き込む
					reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);

					// ファイルデータ送信後続けて送りたいデータを書き込む
					reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
				}// end using
			}

			// レスポンスを返してデータを取得
			HttpWebResponse res = (HttpWebResponse)wr.GetResponse();
			Stream resStream = res.GetResponseStream();

			using (StreamReader sr = new StreamReader(resStream, prmEnc))
			{
				result = sr.ReadToEnd();
			}

			return result;
		}

		/// <summary>
		/// Splits the placeholder names around the real file: the first prmFileSendNum names go
		/// before it and the rest after it. For names {a, b, c} and prmFileSendNum 1, part a
		/// precedes the file and parts b and c follow it. prmFileSendNum must be between 0 and
		/// prmFileDataNames.Length.
		/// </summary>
		public string UploadFileAndData(string prmFilePath, string prmFileName, string prmUrl, System.Collections.Specialized.NameValueCollection prmPostDataNv, Encoding prmEnc, string prmFileDataName, string prmUserAgent, string prmContentType, string prmReferer, bool prmSeparate, int prmFileSendNum, params string[] prmFileDataNames)
		{
			string result;
			// アップする内容の情報
			string boundary = "---------------------------7daad30b0640";

			if (!File.Exists(prmFilePath))
			{
				prmFilePath = "";
			}

			if (prmFileName == "")
			{
				prmFileName = Path.GetFileName(prmFilePath);
			}

			HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(prmUrl);
			wr.CookieContainer = this.CookieContainer;
			wr.Method = "POST";
			wr.UserAgent = prmUserAgent;
			wr.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

			ServicePoint sp = wr.ServicePoint;
			if (sp == null)
			{
				sp = ServicePointManager.FindServicePoint(new Uri(prmUrl));
			}
			if (sp.Expect100Continue)
			{
				sp.Expect100Continue = false;
			}
			if (sp.ConnectionLimit != 10)
			{
				sp.ConnectionLimit = 10;
			}
			if (sp.MaxIdleTime != 1000)
			{
				sp.MaxIdleTime = 1000;
			}

			// "multipart/form-data; boundary=値"という形式で、HTTPリクエストヘッダにて
			// Content-Typeを指定し、boundaryの値を指定してください
			wr.ContentType = "multipart/form-data; boundary=" + boundary;
			wr.Referer = prmReferer;

			//ポストデータ作成
			string InputPostData = "";
			for (int i = 0; i < prmPostDataNv.Count; i++)
			{
				if (prmSeparate)
				{
					string[] values = prmPostDataNv.GetValues(i) ?? new string[] { null };
					for (int j = 0; j < values.Length; j++)
					{
						// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
						InputPostData = InputPostData + "--" + boundary + "\r\n";
						InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmPostDataNv.GetKey(i) + "\"" + "\r\n\r\n";
						// 開発環境に合った文字コードでエンコード
						InputPostData = InputPostData + values[j] + "\r\n";
					}
				}
				else
				{
					// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
					InputPostData = InputPostData + "--" + boundary + "\r\n";
					InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmPostDataNv.GetKey(i) + "\"" + "\r\n\r\n";
					// 開発環境に合った文字コードでエンコード
					InputPostData = InputPostData + prmPostDataNv.Get(i) + "\r\n";
				}
			}

			// Writes placeholders 0 to prmFileSendNum - 1; a count larger than the array throws
			// IndexOutOfRangeException here.
			for (int i = 0; i < prmFileSendNum; i++)
			{
				// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
				InputPostData = InputPostData + "--" + boundary + "\r\n";
				InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmFileDataNames[i] + "\"; filename=\"\"" + "\r\n";
				InputPostData += "Content-Type: application/octet-stream\r\n\r\n\r\n";

			}
			// "---"に続いて、Boundaryの値と"\r\n"続きます
			InputPostData = InputPostData + "--" + boundary + "\r\n";
			// ファイルデータ部分も送信

			InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmFileDataName + "\"; filename=\"" + prmFileName + "\"" + "\r\n";
			InputPostData = InputPostData + "Content-Type: " + prmContentType + "\r\n\r\n";

			// 文字コードをバイト型に変換
			byte[] InputPostData_Byte = prmEnc.GetBytes(InputPostData);

			// リクエストストリームに書き込むデータを作る
			// ファイル送信後に送りたいデータ
			InputPostData = "\r\n";
			// The tail starts with the CRLF that ends the file's bytes, then holds the remaining
			// placeholders, so their lengths are included in Last_InputPostData_Byte.
			for (int i = prmFileSendNum; i < prmFileDataNames.Length; i++)
			{
				// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
				InputPostData = InputPostData + "--" + boundary + "\r\n";
				InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmFileDataNames[i] + "\"; filename=\"\"" + "\r\n";
				InputPostData += "Content-Type: application/octet-stream\r\n\r\n\r\n";

			}
			// The closing boundary follows the last placeholder directly, since each placeholder
			// already ends with CRLF.
			InputPostData = InputPostData + "--" + boundary + "--\r\n";

			// 文字コードをバイト型に変換
			byte[] Last_InputPostData_Byte = prmEnc.GetBytes(InputPostData);

			// Streamを作成し、HttpWebRequestのデータを送信する前にヘッダ部分を送信
			if (File.Exists(prmFilePath))
			{
				// Content-Length still has three parts: head, file, and a tail that now includes
				// the trailing placeholders.
				using (FileStream fs = new FileStream(prmFilePath, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
				{
					// 送信を見越してContent-Lenghthをあらかじめセット
					wr.ContentLength = InputPostData_Byte.Length + Last_InputPostData_Byte.Length + fs.Length;

					// リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
					using (System.IO.Stream reqStream = wr.GetRequestStream())
					{
						// ファイルデータを事前に書き込む
						reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);

						// ファイルデータをストリーム区切りで書き込む
						byte[] buf = new byte[4096];

						// 1ストリーム分のバイト数
						int readSize = 0;
						//ストリーム分送る
						while (true)
						{
							readSize = fs.Read(buf, 0, buf.Length);
							if (readSize == 0)
							{
								break;
							}

							reqStream.Write(buf, 0, readSize);
						}

						// ファイルデータ送信後続けて送りたいデータを書き込む
						reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
					}// end using
				}
			}
			else
			{
				// 送信を見越してContent-Lenghthをあらかじめセット
				wr.ContentLength = InputPostData_Byte.Length + Last_InputPostData_Byte.Length;

				using (Stream reqStream = wr.GetRequestStream())
				{
					// ファイルデータを書き込む
					reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);

					// ファイルデータ送信後続けて送りたいデータを書き込む
					reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
				}// end using
			}

			// レスポンスを返してデータを取得
			HttpWebResponse res = (HttpWebResponse)wr.GetResponse();
			Stream resStream = res.GetResponseStream();

			using (StreamReader sr = new StreamReader(resStream, prmEnc))
			{
				result = sr.ReadToEnd();
			}

			return result;
		}

		/// <summary>
		/// Posts text fields and exactly four files, all with the same prmContentType. The body is
		/// text parts, then file 1, and for files 2 to 4 a chunk of CRLF, boundary and part header
		/// before each file's bytes, then the tail.
		/// </summary>
		public string UploadFourFileAndData(string prmFilePath1, string prmFileName1, string prmFilePath2, string prmFileName2, string prmFilePath3, string prmFileName3, string prmFilePath4, string prmFileName4, string prmUrl, System.Collections.Specialized.NameValueCollection prmPostDataNv, Encoding prmEnc, string prmFileDataName1, string prmFileDataName2, string prmFileDataName3, string prmFileDataName4, string prmUserAgent, string prmContentType, string prmReferer, bool prmSeparate)
		{
			string result;

			string boundary = Environment.TickCount.ToString();

			// A file name given as '' is derived from its path, whichever of the four it belongs
			// to.
			if (prmFileName1 == "")
			{
				prmFileName1 = Path.GetFileName(prmFilePath1);
			}

			if (prmFileName2 == "")
			{
				prmFileName2 = Path.GetFileName(prmFilePath2);
			}

			if (prmFileName3 == "")
			{
				prmFileName3 = Path.GetFileName(prmFilePath3);
			}

			if (prmFileName4 == "")
			{
				prmFileName4 = Path.GetFileName(prmFilePath4);
			}

			HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(prmUrl);
			wr.CookieContainer = this.CookieContainer;
			wr.Method = "POST";
			wr.UserAgent = prmUserAgent;
			wr.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
			ServicePoint sp = wr.ServicePoint;
			if (sp == null)
			{
				sp = ServicePointManager.FindServicePoint(new Uri(prmUrl));
			}
			if (sp.Expect100Continue)
			{
				sp.Expect100Continue = false;
			}
			if (sp.ConnectionLimit != 10)
			{
				sp.ConnectionLimit = 10;
			}
			if (sp.MaxIdleTime != 1000)
			{
				sp.MaxIdleTime = 1000;
			}

			// "multipart/form-data; boundary=値"という形式で、HTTPリクエストヘッダにて
			// Content-Typeを指定し、boundaryの値を指定してください
			wr.ContentType = "multipart/form-data; boundary=" + boundary;
			wr.Referer = prmReferer;

			//ポストデータ作成
			string InputPostData = "";
			for (int i = 0; i < prmPostDataNv.Count; i++)
			{
				if (prmSeparate)
				{
					string[] values = prmPostDataNv.GetValues(i) ?? new string[] { null };
					for (int j = 0; j < values.Length; j++)
					{
						// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
						InputPostData = InputPostData + "--" + boundary + "\r\n";
						InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmPostDataNv.GetKey(i) + "\"" + "\r\n\r\n";
						// 開発環境に合った文字コードでエンコード
						InputPostData = InputPostData + values[j] + "\r\n";
					}
				}
				else
				{
					// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
					InputPostData = InputPostData + "--" + boundary + "\r\n";
					InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmPostDataNv.GetKey(i) + "\"" + "\r\n\r\n";
					// 開発環境に合った文字コードでエンコード
					InputPostData = InputPostData + prmPostDataNv.Get(i) + "\r\n";
				}
			}

			// "---"に続いて、Boundaryの値と"\r\n"続きます
			InputPostData = InputPostData + "--" + boundary + "\r\n";
			// ファイルデータ部分も送信

			InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmFileDataName1 + "\"; filename=\"" + prmFileName1 + "\"" + "\r\n";
			// All four parts share prmContentType, unlike the two-file overload, which takes one
			// content type per file.
			InputPostData = InputPostData + "Content-Type: " + prmContentType + "\r\n\r\n";

			// 文字コードをバイト型に変換
			byte[] InputPostData_Byte = prmEnc.GetBytes(InputPostData);

			// リクエストストリームに書き込むデータを作る
			// ファイル送信後に送りたいデータ
			InputPostData = "\r\n--" + boundary + "\r\n";
			// ファイルデータ部分の送信
			InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmFileDataName2 + "\"; filename=\"" + prmFileName2 + "\"" + "\r\n";
			InputPostData = InputPostData + "Content-Type: " + prmContentType + "\r\n\r\n";


			// 文字コードをバイト型に変換
			byte[] Last_InputPostData_Byte_Middle = prmEnc.GetBytes(InputPostData);

			// リクエストストリームに書き込むデータを作る
			// ファイル送信後に送りたいデータ
			InputPostData = "\r\n--" + boundary + "\r\n";
			// Part 3 header, prefixed by the CRLF that ends file 2's bytes.
			InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmFileDataName3 + "\"; filename=\"" + prmFileName3 + "\"" + "\r\n";
			InputPostData = InputPostData + "Content-Type: " + prmContentType + "\r\n\r\n";

			// 文字コードをバイト型に変換
			byte[] Last_InputPostData_Byte_Middle_2 = prmEnc.GetBytes(InputPostData);

			InputPostData = "\r\n--" + boundary + "\r\n";
			// Part 4 header, prefixed by the CRLF that ends file 3's bytes.
			InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmFileDataName4 + "\"; filename=\"" + prmFileName4 + "\"" + "\r\n";
			InputPostData = InputPostData + "Content-Type: " + prmContentType + "\r\n\r\n";

			// 文字コードをバイト型に変換
			byte[] Last_InputPostData_Byte_Middle_3 = prmEnc.GetBytes(InputPostData);

			// リクエストストリームに書き込むデータを作る
			// ファイル送信後に送りたいデータ
			InputPostData = "\r\n--" + boundary + "--\r\n";

			// 文字コードをバイト型に変換
			byte[] Last_InputPostData_Byte = prmEnc.GetBytes(InputPostData);

			// Streamを作成し、HttpWebRequestのデータを送信する前にヘッダ部分を送信
			if (File.Exists(prmFilePath1) && File.Exists(prmFilePath2) && File.Exists(prmFilePath3) && File.Exists(prmFilePath4))
			{
				// The body is written only inside this check that all four paths exist; the four
				// streams stay open until the whole body is sent.
				using (FileStream fs = new FileStream(prmFilePath1, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
				{
					using (FileStream fs2 = new FileStream(prmFilePath2, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
					{
						using (FileStream fs3 = new FileStream(prmFilePath3, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
						{
							using (FileStream fs4 = new FileStream(prmFilePath4, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
							{
								// 送信を見越してContent-Lenghthをあらかじめセット
								wr.ContentLength = InputPostData_Byte.Length
									+ Last_InputPostData_Byte.Length
									+ Last_InputPostData_Byte_Middle.Length
									+ Last_InputPostData_Byte_Middle_2.Length
									+ Last_InputPostData_Byte_Middle_3.Length
									+ fs.Length + fs2.Length + fs3.Length + fs4.Length;

								//リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
								using (System.IO.Stream reqStream = wr.GetRequestStream())
								{
									// ファイルデータを事前に書き込む
									reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);

									// ファイルデータをストリーム区切りで書き込む
									byte[] buf = new byte[4096];

									// 1ストリーム分のバイト数
									int readSize = 0;
									//ストリーム分送る
									while (true)
									{
										// Files are streamed in order 1 to 4, each after its own
										// part header chunk, matching the sum used for
										// Content-Length.
										readSize = fs.Read(buf, 0, buf.Length);
										if (readSize == 0)
										{
											break;
										}

										reqStream.Write(buf, 0, readSize);
									}

									// ファイルデータ送信後続けて送りたいデータを書き込む
									reqStream.Write(Last_InputPostData_Byte_Middle, 0, Last_InputPostData_Byte_Middle.Length);
									// ファイルデータをストリーム区切りで書き込む
									buf = new byte[4096];

									// 1ストリーム分のバイト数
									readSize = 0;
									//ストリーム分送る
									while (true)
									{
										readSize = fs2.Read(buf, 0, buf.Length);
										if (readSize == 0)
										{
											break;
										}

										reqStream.Write(buf, 0, readSize);
									}

									// ファイルデータ送信後続けて送りたいデータを書き込む
									reqStream.Write(Last_InputPostData_Byte_Middle_2, 0, Last_InputPostData_Byte_Middle_2.Length);
									// ファイルデータをストリーム区切りで書き込む
									buf = new byte[4096];

									// 1ストリーム分のバイト数
									readSize = 0;
									//ストリーム分送る
									while (true)
									{
										readSize = fs3.Read(buf, 0, buf.Length);
										if (readSize == 0)
										{
											break;
										}

										reqStream.Write(buf, 0, readSize);
									}

									// ファイルデータ送信後続けて送りたいデータを書き込む
									reqStream.Write(Last_InputPostData_Byte_Middle_3, 0, Last_InputPostData_Byte_Middle_3.Length);
									// ファイルデータをストリーム区切りで書き込む
									buf = new byte[4096];

									// 1ストリーム分のバイト数
									readSize = 0;
									//ストリーム分送る
									while (true)
									{
										readSize = fs4.Read(buf, 0, buf.Length);
										if (readSize == 0)
										{
											break;
										}

										reqStream.Write(buf, 0, readSize);
									}

									// ファイルデータ送信後続けて送りたいデータを書き込む
									reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
								}// end using
							}
						}
					}
				}
			}

			// レスポンスを返してデータを取得
			HttpWebResponse res = (HttpWebResponse)wr.GetResponse();
			Stream resStream = res.GetResponseStream();

			using (StreamReader sr = new StreamReader(resStream, prmEnc))
			{
				result = sr.ReadToEnd();
			}

			return result;
		}

		/// <summary>
		/// Five-file version of the four-file upload. Empty placeholders from prmFileDataNames come
		/// after the text fields and before file 1, and all five files share prmContentType.
		/// </summary>
		public string UploadfiveFileAndData(string prmFilePath1, string prmFileName1, string prmFilePath2, string prmFileName2, string prmFilePath3, string prmFileName3, string prmFilePath4, string prmFileName4, string prmFilePath5, string prmFileName5, string prmUrl, System.Collections.Specialized.NameValueCollection prmPostDataNv, Encoding prmEnc, string prmFileDataName1, string prmFileDataName2, string prmFileDataName3, string prmFileDataName4, string prmFileDataName5, string prmUserAgent, string prmContentType, string prmReferer, bool prmSeparate, params string[] prmFileDataNames)
		{
			string result;

			string boundary = Environment.TickCount.ToString();

			if (prmFileName1 == "")
			{
				prmFileName1 = Path.GetFileName(prmFilePath1);
			}

			if (prmFileName2 == "")
			{
				prmFileName2 = Path.GetFileName(prmFilePath2);
			}

			if (prmFileName3 == "")
			{
				prmFileName3 = Path.GetFileName(prmFilePath3);
			}

			if (prmFileName4 == "")
			{
				prmFileName4 = Path.GetFileName(prmFilePath4);
			}

			if (prmFileName5 == "")
			{
				prmFileName5 = Path.GetFileName(prmFilePath5);
			}

			HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(prmUrl);
			wr.CookieContainer = this.CookieContainer;
			wr.Method = "POST";
			wr.UserAgent = prmUserAgent;
			wr.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
			ServicePoint sp = wr.ServicePoint;
			if (sp == null)
			{
				sp = ServicePointManager.FindServicePoint(new Uri(prmUrl));
			}
			if (sp.Expect100Continue)
			{
				sp.Expect100Continue = false;
			}
			if (sp.ConnectionLimit != 10)
			{
				sp.ConnectionLimit = 10;
			}
			if (sp.MaxIdleTime != 1000)
			{
				sp.MaxIdleTime = 1000;
			}

			// "multipart/form-data; boundary=値"という形式で、HTTPリクエストヘッダにて
			// Content-Typeを指定し、boundaryの値を指定してください
			wr.ContentType = "multipart/form-data; boundary=" + boundary;
			wr.Referer = prmReferer;

			//ポストデータ作成
			string InputPostData = "";
			for (int i = 0; i < prmPostDataNv.Count; i++)
			{
				if (prmSeparate)
				{
					string[] values = prmPostDataNv.GetValues(i) ?? new string[] { null };
					for (int j = 0; j < values.Length; j++)
					{
						// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
						InputPostData = InputPostData + "--" + boundary + "\r\n";
						InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmPostDataNv.GetKey(i) + "\"" + "\r\n\r\n";
						// 開発環境に合った文字コードでエンコード
						InputPostData = InputPostData + values[j] + "\r\n";
					}
				}
				else
				{
					// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
					InputPostData = InputPostData + "--" + boundary + "\r\n";
					InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmPostDataNv.GetKey(i) + "\"" + "\r\n\r\n";
					// 開発環境に合った文字コードでエンコード
					InputPostData = InputPostData + prmPostDataNv.Get(i) + "\r\n";
				}
			}

			// Placeholders are part of the head chunk, so they precede file 1 and are counted in
			// its length.
			for (int i = 0; i < prmFileDataNames.Length; i++)
			{
				// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
				InputPostData = InputPostData + "--" + boundary + "\r\n";
				InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmFileDataNames[i] + "\"; filename=\"\"" + "\r\n";
				InputPostData += "Content-Type: application/octet-stream\r\n\r\n\r\n";

			}

			// "---"に続いて、Boundaryの値と"\r\n"続きます
			InputPostData = InputPostData + "--" + boundary + "\r\n";
			// ファイルデータ部分も送信

			InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmFileDataName1 + "\"; filename=\"" + prmFileName1 + "\"" + "\r\n";
			InputPostData = InputPostData + "Content-Type: " + prmContentType + "\r\n\r\n";

			// 文字コードをバイト型に変換
			byte[] InputPostData_Byte = prmEnc.GetBytes(InputPostData);

			// リクエストストリームに書き込むデータを作る
			// ファイル送信後に送りたいデータ
			InputPostData = "\r\n--" + boundary + "\r\n";
			// ファイルデータ部分の送信
			InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmFileDataName2 + "\"; filename=\"" + prmFileName2 + "\"" + "\r\n";
			InputPostData = InputPostData + "Content-Type: " + prmContentType + "\r\n\r\n";


			// 文字コードをバイト型に変換
			byte[] Last_InputPostData_Byte_Middle = prmEnc.GetBytes(InputPostData);

			// リクエストストリームに書き込むデータを作る
			// ファイル送信後に送りたいデータ
			InputPostData = "\r\n--" + boundary + "\r\n";
			InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmFileDataName3 + "\"; filename=\"" + prmFileName3 + "\"" + "\r\n";
			InputPostData = InputPostData + "Content-Type: " + prmContentType + "\r\n\r\n";

			// 文字コードをバイト型に変換
			byte[] Last_InputPostData_Byte_Middle_2 = prmEnc.GetBytes(InputPostData);

			InputPostData = "\r\n--" + boundary + "\r\n";
			InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmFileDataName4 + "\"; filename=\"" + prmFileName4 + "\"" + "\r\n";
			InputPostData = InputPostData + "Content-Type: " + prmContentType + "\r\n\r\n";

			// 文字コードをバイト型に変換
			byte[] Last_InputPostData_Byte_Middle_3 = prmEnc.GetBytes(InputPostData);

			InputPostData = "\r\n--" + boundary + "\r\n";
			InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmFileDataName5 + "\"; filename=\"" + prmFileName5 + "\"" + "\r\n";
			InputPostData = InputPostData + "Content-Type: " + prmContentType + "\r\n\r\n";

			// 文字コードをバイト型に変換
			byte[] Last_InputPostData_Byte_Middle_4 = prmEnc.GetBytes(InputPostData);

			// リクエストストリームに書き込むデータを作る
			// ファイル送信後に送りたいデータ
			InputPostData = "\r\n--" + boundary + "--\r\n";

			// 文字コードをバイト型に変換
			byte[] Last_InputPostData_Byte = prmEnc.GetBytes(InputPostData);

			// Streamを作成し、HttpWebRequestのデータを送信する前にヘッダ部分を送信
			if (File.Exists(prmFilePath1) && File.Exists(prmFilePath2) && File.Exists(prmFilePath3) && File.Exists(prmFilePath4) && File.Exists(prmFilePath5))
			{
				// The body is written only when all five paths exist. Content-Length is head +
				// four header chunks + tail + five file sizes.
				using (FileStream fs = new FileStream(prmFilePath1, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
				{
					using (FileStream fs2 = new FileStream(prmFilePath2, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
					{
						using (FileStream fs3 = new FileStream(prmFilePath3, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
						{
							using (FileStream fs4 = new FileStream(prmFilePath4, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
							{
								using (FileStream fs5 = new FileStream(prmFilePath5, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
								{
									// 送信を見越してContent-Lenghthをあらかじめセット
									wr.ContentLength = InputPostData_Byte.Length
										+ Last_InputPostData_Byte.Length
										+ Last_InputPostData_Byte_Middle.Length
										+ Last_InputPostData_Byte_Middle_2.Length
										+ Last_InputPostData_Byte_Middle_3.Length
										+ Last_InputPostData_Byte_Middle_4.Length
										+ fs.Length + fs2.Length + fs3.Length + fs4.Length + fs5.Length;

									//リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
									using (System.IO.Stream reqStream = wr.GetRequestStream())
									{
										// ファイルデータを事前に書き込む
										reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);

										// ファイルデータをストリーム区切りで書き込む
										byte[] buf = new byte[4096];

										// 1ストリーム分のバイト数
										int readSize = 0;
										//ストリーム分送る
										while (true)
										{
											readSize = fs.Read(buf, 0, buf.Length);
											if (readSize == 0)
											{
												break;
											}

											reqStream.Write(buf, 0, readSize);
										}

										// ファイルデータ送信後続けて送りたいデータを書き込む
										reqStream.Write(Last_InputPostData_Byte_Middle, 0, Last_InputPostData_Byte_Middle.Length);
										// ファイルデータをストリーム区切りで書き込む
										buf = new byte[4096];

										// 1ストリーム分のバイト数
										readSize = 0;
										//ストリーム分送る
										while (true)
										{
											readSize = fs2.Read(buf, 0, buf.Length);
											if (readSize == 0)
											{
												break;
											}

											reqStream.Write(buf, 0, readSize);
										}

										// ファイルデータ送信後続けて送りたいデータを書き込む
										reqStream.Write(Last_InputPostData_Byte_Middle_2, 0, Last_InputPostData_Byte_Middle_2.Length);
										// ファイルデータをストリーム区切りで書き込む
										buf = new byte[4096];

										// 1ストリーム分のバイト数
										readSize = 0;
										//ストリーム分送る
										while (true)
										{
											readSize = fs3.Read(buf, 0, buf.Length);
											if (readSize == 0)
											{
												break;
											}

											reqStream.Write(buf, 0, readSize);
										}

										// ファイルデータ送信後続けて送りたいデータを書き込む
										reqStream.Write(Last_InputPostData_Byte_Middle_3, 0, Last_InputPostData_Byte_Middle_3.Length);
										// ファイルデータをストリーム区切りで書き込む
										buf = new byte[4096];

										// 1ストリーム分のバイト数
										readSize = 0;
										//ストリーム分送る
										while (true)
										{
											readSize = fs4.Read(buf, 0, buf.Length);
											if (readSize == 0)
											{
												break;
											}

											reqStream.Write(buf, 0, readSize);
										}

										// ファイルデータ送信後続けて送りたいデータを書き込む
										reqStream.Write(Last_InputPostData_Byte_Middle_4, 0, Last_InputPostData_Byte_Middle_4.Length);
										buf = new byte[4096];

										// 1ストリーム分のバイト数
										readSize = 0;
										//ストリーム分送る
										while (true)
										{
											// Fifth copy loop; file 5's bytes are followed
											// directly by the tail's leading CRLF.
											readSize = fs5.Read(buf, 0, buf.Length);
											if (readSize == 0)
											{
												break;
											}

											reqStream.Write(buf, 0, readSize);
										}

										// ファイルデータ送信後続けて送りたいデータを書き込む
										reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
									}// end using
								}
							}
						}
					}
				}
			}

			// レスポンスを返してデータを取得
			HttpWebResponse res = (HttpWebResponse)wr.GetResponse();
			Stream resStream = res.GetResponseStream();

			using (StreamReader sr = new StreamReader(resStream, prmEnc))
			{
				result = sr.ReadToEnd();
			}

			return result;
		}

		/// <summary>
		/// Three-file upload in which any subset of the files may exist. Seven independent checks
		/// follow, and their conditions exclude one another, so at most one writes the body. The
		/// body is head (text parts, placeholders, header of part 1), middle (header of part 2),
		/// middle_2 (header of part 3) and tail, with file bytes between them.
		/// </summary>
		public string UploadthreeFileAndData(string prmFilePath1, string prmFileName1, string prmFilePath2, string prmFileName2, string prmFilePath3, string prmFileName3, string prmUrl, System.Collections.Specialized.NameValueCollection prmPostDataNv, Encoding prmEnc, string prmFileDataName1, string prmFileDataName2, string prmFileDataName3, string prmUserAgent, string prmContentType, string prmReferer, bool prmSeparate, params string[] prmFileDataNames)
		{
			string result;

			string boundary = Environment.TickCount.ToString();

			if (prmFileName1 == "")
			{
				prmFileName1 = Path.GetFileName(prmFilePath1);
			}

			if (prmFileName2 == "")
			{
				prmFileName2 = Path.GetFileName(prmFilePath2);
			}

			if (prmFileName3 == "")
			{
				prmFileName3 = Path.GetFileName(prmFilePath3);
			}
			
			HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(prmUrl);
			wr.CookieContainer = this.CookieContainer;
			wr.Method = "POST";
			wr.UserAgent = prmUserAgent;
			wr.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
			ServicePoint sp = wr.ServicePoint;
			if (sp == null)
			{
				sp = ServicePointManager.FindServicePoint(new Uri(prmUrl));
			}
			if (sp.Expect100Continue)
			{
				sp.Expect100Continue = false;
			}
			if (sp.ConnectionLimit != 10)
			{
				sp.ConnectionLimit = 10;
			}
			if (sp.MaxIdleTime != 1000)
			{
				sp.MaxIdleTime = 1000;
			}

			// "multipart/form-data; boundary=値"という形式で、HTTPリクエストヘッダにて
			// Content-Typeを指定し、boundaryの値を指定してください
			wr.ContentType = "multipart/form-data; boundary=" + boundary;
			wr.Referer = prmReferer;

			//ポストデータ作成
			string InputPostData = "";
			for (int i = 0; i < prmPostDataNv.Count; i++)
			{
				if (prmSeparate)
				{
					string[] values = prmPostDataNv.GetValues(i) ?? new string[] { null };
					for (int j = 0; j < values.Length; j++)
					{
						// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
						InputPostData = InputPostData + "--" + boundary + "\r\n";
						InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmPostDataNv.GetKey(i) + "\"" + "\r\n\r\n";
						// 開発環境に合った文字コードでエンコード
						InputPostData = InputPostData + values[j] + "\r\n";
					}
				}
				else
				{
					// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
					InputPostData = InputPostData + "--" + boundary + "\r\n";
					InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmPostDataNv.GetKey(i) + "\"" + "\r\n\r\n";
					// 開発環境に合った文字コードでエンコード
					InputPostData = InputPostData + prmPostDataNv.Get(i) + "\r\n";
				}
			}

			for (int i = 0; i < prmFileDataNames.Length; i++)
			{
				// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
				InputPostData = InputPostData + "--" + boundary + "\r\n";
				InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmFileDataNames[i] + "\"; filename=\"\"" + "\r\n";
				InputPostData += "Content-Type: application/octet-stream\r\n\r\n\r\n";

			}
			// "---"に続いて、Boundaryの値と"\r\n"続きます
			InputPostData = InputPostData + "--" + boundary + "\r\n";
			// ファイルデータ部分も送信

			InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmFileDataName1 + "\"; filename=\"" + prmFileName1 + "\"" + "\r\n";
			InputPostData = InputPostData + "Content-Type: " + prmContentType + "\r\n\r\n";

			// 文字コードをバイト型に変換
			byte[] InputPostData_Byte = prmEnc.GetBytes(InputPostData);

			// リクエストストリームに書き込むデータを作る
			// ファイル送信後に送りたいデータ
			InputPostData = "\r\n--" + boundary + "\r\n";
			// ファイルデータ部分の送信
			InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmFileDataName2 + "\"; filename=\"" + prmFileName2 + "\"" + "\r\n";
			InputPostData = InputPostData + "Content-Type: " + prmContentType + "\r\n\r\n";


			// 文字コードをバイト型に変換
			byte[] Last_InputPostData_Byte_Middle = prmEnc.GetBytes(InputPostData);

			// リクエストストリームに書き込むデータを作る
			// ファイル送信後に送りたいデータ
			InputPostData = "\r\n--" + boundary + "\r\n";
			InputPostData = InputPostData + "Content-Disposition: form-data; name=\"" + prmFileDataName3 + "\"; filename=\"" + prmFileName3 + "\"" + "\r\n";
			InputPostData = InputPostData + "Content-Type: " + prmContentType + "\r\n\r\n";

			// 文字コードをバイト型に変換
			byte[] Last_InputPostData_Byte_Middle_2 = prmEnc.GetBytes(InputPostData);

			// リクエストストリームに書き込むデータを作る
			// ファイル送信後に送りたいデータ
			InputPostData = "\r\n--" + boundary + "--\r\n";

			// 文字コードをバイト型に変換
			byte[] Last_InputPostData_Byte = prmEnc.GetBytes(InputPostData);

			// Streamを作成し、HttpWebRequestのデータを送信する前にヘッダ部分を送信
			if (File.Exists(prmFilePath1) && !File.Exists(prmFilePath2) && !File.Exists(prmFilePath3))
			{
				// Only file 1 exists: parts 2 and 3 are omitted entirely, and the body is head,
				// file 1, tail.
				using (FileStream fs = new FileStream(prmFilePath1, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
				{
					// 送信を見越してContent-Lenghthをあらかじめセット
					wr.ContentLength = InputPostData_Byte.Length + Last_InputPostData_Byte.Length + fs.Length;

					//リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
					using (System.IO.Stream reqStream = wr.GetRequestStream())
					{
						// ファイルデータを事前に書き込む
						reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);

						// ファイルデータをストリーム区切りで書き込む
						byte[] buf = new byte[4096];

						// 1ストリーム分のバイト数
						int readSize = 0;
						//ストリーム分送る
						while (true)
						{
							readSize = fs.Read(buf, 0, buf.Length);
							if (readSize == 0)
							{
								break;
							}

							reqStream.Write(buf, 0, readSize);
						}

						// ファイルデータ送信後続けて送りたいデータを書き込む
						reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
					}// end using
				}
			}
			// Only file 2 exists: part 1 is sent with an empty body, then the middle chunk opens
			// part 2; part 3 is omitted.
			if (!File.Exists(prmFilePath1) && File.Exists(prmFilePath2) && !File.Exists(prmFilePath3))
			{
				using (FileStream fs = new FileStream(prmFilePath2, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
				{
					// 送信を見越してContent-Lenghthをあらかじめセット
					wr.ContentLength = InputPostData_Byte.Length + Last_InputPostData_Byte_Middle.Length + Last_InputPostData_Byte.Length + fs.Length;

					//リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
					using (System.IO.Stream reqStream = wr.GetRequestStream())
					{
						// ファイルデータを事前に書き込む
						reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);
						// ファイルデータ送信後続けて送りたいデータを書き込む
						reqStream.Write(Last_InputPostData_Byte_Middle, 0, Last_InputPostData_Byte_Middle.Length);

						// ファイルデータをストリーム区切りで書き込む
						byte[] buf = new byte[4096];

						// 1ストリーム分のバイト数
						int readSize = 0;
						//ストリーム分送る
						while (true)
						{
							readSize = fs.Read(buf, 0, buf.Length);
							if (readSize == 0)
							{
								break;
							}

							reqStream.Write(buf, 0, readSize);
						}

						// ファイルデータ送信後続けて送りたいデータを書き込む
						reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
					}// end using
				}
			}
			// Only file 3 exists: parts 1 and 2 both go out empty, each closed by the leading CRLF
			// of the next chunk, then file 3 follows middle_2.
			if (!File.Exists(prmFilePath1) && !File.Exists(prmFilePath2) && File.Exists(prmFilePath3))
			{
				using (FileStream fs = new FileStream(prmFilePath3, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
				{
					// 送信を見越してContent-Lenghthをあらかじめセット
					wr.ContentLength = InputPostData_Byte.Length + Last_InputPostData_Byte_Middle.Length + Last_InputPostData_Byte_Middle_2.Length + Last_InputPostData_Byte.Length + fs.Length;

					//リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
					using (System.IO.Stream reqStream = wr.GetRequestStream())
					{
						// ファイルデータを事前に書き込む
						reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);
						// ファイルデータ送信後続けて送りたいデータを書き込む
						reqStream.Write(Last_InputPostData_Byte_Middle, 0, Last_InputPostData_Byte_Middle.Length);
						// middle_2 follows middle directly, so part 2 is empty and part 3's header
						// comes right after it.
						reqStream.Write(Last_InputPostData_Byte_Middle_2, 0, Last_InputPostData_Byte_Middle_2.Length);

						// ファイルデータをストリーム区切りで書き込む
						byte[] buf = new byte[4096];

						// 1ストリーム分のバイト数
						int readSize = 0;
						//ストリーム分送る
						while (true)
						{
							readSize = fs.Read(buf, 0, buf.Length);
							if (readSize == 0)
							{
								break;
							}

							reqStream.Write(buf, 0, readSize);
						}

						// ファイルデータ送信後続けて送りたいデータを書き込む
						reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
					}// end using
				}
			}
			// Files 1 and 2 exist: head, file 1, middle, file 2, tail; part 3 is omitted.
			if (File.Exists(prmFilePath1) && File.Exists(prmFilePath2) && !File.Exists(prmFilePath3))
			{
				using (FileStream fs = new FileStream(prmFilePath1, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
				{
					using (FileStream fs2 = new FileStream(prmFilePath2, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
					{
						// 送信を見越してContent-Lenghthをあらかじめセット
						wr.ContentLength = InputPostData_Byte.Length
							+ Last_InputPostData_Byte.Length
							+ Last_InputPostData_Byte_Middle.Length
							+ fs.Length + fs2.Length;

						//リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
						using (System.IO.Stream reqStream = wr.GetRequestStream())
						{
							// ファイルデータを事前に書き込む
							reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);

							// ファイルデータをストリーム区切りで書き込む
							byte[] buf = new byte[4096];

							// 1ストリーム分のバイト数
							int readSize = 0;
							//ストリーム分送る
							while (true)
							{
								readSize = fs.Read(buf, 0, buf.Length);
								if (readSize == 0)
								{
									break;
								}

								reqStream.Write(buf, 0, readSize);
							}

							// ファイルデータ送信後続けて送りたいデータを書き込む
							reqStream.Write(Last_InputPostData_Byte_Middle, 0, Last_InputPostData_Byte_Middle.Length);


							// ファイルデータをストリーム区切りで書き込む
							buf = new byte[4096];

							// 1ストリーム分のバイト数
							readSize = 0;
							//ストリーム分送る
							while (true)
							{
								readSize = fs2.Read(buf, 0, buf.Length);
								if (readSize == 0)
								{
									break;
								}

								reqStream.Write(buf, 0, readSize);
							}

							// ファイルデータ送信後続けて送りたいデータを書き込む
							reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
						}// end using
					}
				}
			}

			// Files 1 and 3 exist: part 2 is skipped, so middle_2 follows file 1 directly and file
			// 3 comes after it.
			if (File.Exists(prmFilePath1) && !File.Exists(prmFilePath2) && File.Exists(prmFilePath3))
			{
				using (FileStream fs = new FileStream(prmFilePath1, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
				{
					using (FileStream fs2 = new FileStream(prmFilePath3, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
					{
						// 送信を見越してContent-Lenghthをあらかじめセット
						wr.ContentLength = InputPostData_Byte.Length
							+ Last_InputPostData_Byte.Length
							+ Last_InputPostData_Byte_Middle_2.Length
							+ fs.Length + fs2.Length;

						//リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
						using (System.IO.Stream reqStream = wr.GetRequestStream())
						{
							// ファイルデータを事前に書き込む
							reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);

							// ファイルデータをストリーム区切りで書き込む
							byte[] buf = new byte[4096];

							// 1ストリーム分のバイト数
							int readSize = 0;
							//ストリーム分送る
							while (true)
							{
								readSize = fs.Read(buf, 0, buf.Length);
								if (readSize == 0)
								{
									break;
								}

								reqStream.Write(buf, 0, readSize);
							}

							// ファイルデータ送信後続けて送りたいデータを書き込む
							reqStream.Write(Last_InputPostData_Byte_Middle_2, 0, Last_InputPostData_Byte_Middle_2.Length);
							// ファイルデータをストリーム区切りで書き込む
							buf = new byte[4096];

							// 1ストリーム分のバイト数
							readSize = 0;
							//ストリーム分送る
							while (true)
							{
								readSize = fs2.Read(buf, 0, buf.Length);
								if (readSize == 0)
								{
									break;
								}

								reqStream.Write(buf, 0, readSize);
							}

							// ファイルデータ送信後続けて送りたいデータを書き込む
							reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
						}// end using
					}
				}
			}

			// Files 2 and 3 exist: part 1 is empty, then middle, file 2, middle_2, file 3, tail.
			if (!File.Exists(prmFilePath1) && File.Exists(prmFilePath2) && File.Exists(prmFilePath3))
			{
				using (FileStream fs = new FileStream(prmFilePath2, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
				{
					using (FileStream fs2 = new FileStream(prmFilePath3, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
					{
						// 送信を見越してContent-Lenghthをあらかじめセット
						wr.ContentLength = InputPostData_Byte.Length
							+ Last_InputPostData_Byte.Length
							+ Last_InputPostData_Byte_Middle.Length
							+ Last_InputPostData_Byte_Middle_2.Length
							+ fs.Length + fs2.Length;

						//リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
						using (System.IO.Stream reqStream = wr.GetRequestStream())
						{
							// ファイルデータを事前に書き込む
							reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);
							// Writing middle right after the head leaves part 1 with an empty
							// body.
							reqStream.Write(Last_InputPostData_Byte_Middle, 0, Last_InputPostData_Byte_Middle.Length);

							// ファイルデータをストリーム区切りで書き込む
							byte[] buf = new byte[4096];

							// 1ストリーム分のバイト数
							int readSize = 0;
							//ストリーム分送る
							while (true)
							{
								readSize = fs.Read(buf, 0, buf.Length);
								if (readSize == 0)
								{
									break;
								}

								reqStream.Write(buf, 0, readSize);
							}

							// ファイルデータ送信後続けて送りたいデータを書き込む
							reqStream.Write(Last_InputPostData_Byte_Middle_2, 0, Last_InputPostData_Byte_Middle_2.Length);

							// ファイルデータをストリーム区切りで書き込む
							buf = new byte[4096];

							// 1ストリーム分のバイト数
							readSize = 0;
							//ストリーム分送る
							while (true)
							{
								readSize = fs2.Read(buf, 0, buf.Length);
								if (readSize == 0)
								{
									break;
								}

								reqStream.Write(buf, 0, readSize);
							}

							// ファイルデータ送信後続けて送りたいデータを書き込む
							reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
						}// end using
					}
				}
			}
			// All three files exist: every chunk and all three files are written in order,
			// matching the full Content-Length sum.
			if (File.Exists(prmFilePath1) && File.Exists(prmFilePath2) && File.Exists(prmFilePath3))
			{
				using (FileStream fs = new FileStream(prmFilePath1, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
				{
					using (FileStream fs2 = new FileStream(prmFilePath2, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
					{
						using (FileStream fs3 = new FileStream(prmFilePath3, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
						{
							// 送信を見越してContent-Lenghthをあらかじめセット
							wr.ContentLength = InputPostData_Byte.Length
								+ Last_InputPostData_Byte.Length
								+ Last_InputPostData_Byte_Middle.Length
								+ Last_InputPostData_Byte_Middle_2.Length
								+ fs.Length + fs2.Length + fs3.Length;

							//リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
							using (System.IO.Stream reqStream = wr.GetRequestStream())
							{
								// ファイルデータを事前に書き込む
								reqStream.Write(InputPostData_Byte, 0, InputPostData_Byte.Length);

								// ファイルデータをストリーム区切りで書き込む
								byte[] buf = new byte[4096];

								// 1ストリーム分のバイト数
								int readSize = 0;
								//ストリーム分送る
								while (true)
								{
									readSize = fs.Read(buf, 0, buf.Length);
									if (readSize == 0)
									{
										break;
									}

									reqStream.Write(buf, 0, readSize);
								}

								// ファイルデータ送信後続けて送りたいデータを書き込む
								reqStream.Write(Last_InputPostData_Byte_Middle, 0, Last_InputPostData_Byte_Middle.Length);
								// ファイルデータをストリーム区切りで書き込む
								buf = new byte[4096];

								// 1ストリーム分のバイト数
								readSize = 0;
								//ストリーム分送る
								while (true)
								{
									readSize = fs2.Read(buf, 0, buf.Length);
									if (readSize == 0)
									{
										break;
									}

									reqStream.Write(buf, 0, readSize);
								}

								// ファイルデータ送信後続けて送りたいデータを書き込む
								reqStream.Write(Last_InputPostData_Byte_Middle_2, 0, Last_InputPostData_Byte_Middle_2.Length);
								// ファイルデータをストリーム区切りで書き込む
								buf = new byte[4096];

								// 1ストリーム分のバイト数
								readSize = 0;
								//ストリーム分送る
								while (true)
								{
									readSize = fs3.Read(buf, 0, buf.Length);
									if (readSize == 0)
									{
										break;
									}

									reqStream.Write(buf, 0, readSize);
								}

								// ファイルデータ送信後続けて送りたいデータを書き込む
								reqStream.Write(Last_InputPostData_Byte, 0, Last_InputPostData_Byte.Length);
							}// end using
						}
					}
				}
			}

			// レスポンスを返してデータを取得
			HttpWebResponse res = (HttpWebResponse)wr.GetResponse();
			Stream resStream = res.GetResponseStream();

			using (StreamReader sr = new StreamReader(resStream, prmEnc))
			{
				result = sr.ReadToEnd();
			}

			return result;
		}

		/// <summary>
		/// Posts text fields and a list of files described by ImageData. The text goes into a
		/// 'start' chunk and one header chunk per file into an 'image' group, with the closing
		/// boundary last. The write loop sends each chunk and, for image chunks with a FilePath,
		/// streams that file straight after it. Content-Length is summed from all chunk byte
		/// lengths plus each item's Length.
		/// </summary>
		public string UploadFileAndData(ImageData<ImageDataItem> prmFileList, string prmUrl, System.Collections.Specialized.NameValueCollection prmPostDataNv, Encoding prmEnc, string prmUserAgent, string prmReferer, bool prmSeparate)
		{
			PostFileAndTextData<PostFileAndTextData<PostFileAndTextDataItem>> bodyGroups = new PostFileAndTextData<PostFileAndTextData<PostFileAndTextDataItem>>("root");
			PostFileAndTextData<PostFileAndTextDataItem> start = new PostFileAndTextData<PostFileAndTextDataItem>("start");
			PostFileAndTextData<PostFileAndTextDataItem> images = new PostFileAndTextData<PostFileAndTextDataItem>("image");
			PostFileAndTextData<PostFileAndTextDataItem> end = new PostFileAndTextData<PostFileAndTextDataItem>("end");
			
			// Must end equal to the bytes actually written, because it becomes ContentLength
			// before the stream is opened.
			long fullLength = 0;

			string result;
			// アップする内容の情報
			string boundary = Environment.TickCount.ToString();
			// CRLF and '--' pieces used to assemble every boundary and header line.
			string enter = "\r\n";
			string hyphen = "--";

			// HTTPRequest開始
			HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(prmUrl);
			wr.CookieContainer = this.CookieContainer;
			wr.Method = "POST";
			wr.UserAgent = prmUserAgent;
			wr.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
			ServicePoint sp = wr.ServicePoint;
			if (sp == null)
			{
				sp = ServicePointManager.FindServicePoint(new Uri(prmUrl));
			}
			if (sp.Expect100Continue)
			{
				sp.Expect100Continue = false;
			}
			if (sp.ConnectionLimit != 10)
			{
				sp.ConnectionLimit = 10;
			}
			if (sp.MaxIdleTime != 1000)
			{
				sp.MaxIdleTime = 1000;
			}

			// "multipart/form-data; boundary=値"という形式で、HTTPリクエストヘッダにて
			// Content-Typeを指定し、boundaryの値を指定してください
			wr.ContentType = "multipart/form-data; boundary=" + boundary;
			wr.Referer = prmReferer;

			// All text fields share one chunk, so their total size is measured once after the
			// loop.
			PostFileAndTextDataItem startTextBaitai = new PostFileAndTextDataItem("start", prmEnc);
			// ファイルデータを除く全送信情報
			for (int i = 0; i < prmPostDataNv.Count; i++)
			{
				// prmSeparate sends each value of a repeated key as its own part; otherwise Get(i)
				// joins them with commas.
				if (prmSeparate)
				{
					string[] values = prmPostDataNv.GetValues(i);
					for (int j = 0; j < values.Length; j++)
					{
						// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
						startTextBaitai.Append(hyphen);
						startTextBaitai.Append(boundary);
						startTextBaitai.Append(enter);
						startTextBaitai.Append("Content-Disposition: form-data; name=\"");
						startTextBaitai.Append(prmPostDataNv.GetKey(i));
						startTextBaitai.Append("\"");
						startTextBaitai.Append(enter);
						startTextBaitai.Append(enter);
						// 開発環境に合った文字コードでエンコード
						startTextBaitai.Append(values[j]);
						startTextBaitai.Append(enter);
					}
				}
				else
				{
					// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
					startTextBaitai.Append(hyphen);
					startTextBaitai.Append(boundary);
					startTextBaitai.Append(enter);
					startTextBaitai.Append("Content-Disposition: form-data; name=\"");
					startTextBaitai.Append(prmPostDataNv.GetKey(i));
					startTextBaitai.Append("\"");
					startTextBaitai.Append(enter);
					startTextBaitai.Append(enter);
					// 開発環境に合った文字コードでエンコード
					startTextBaitai.Append(prmPostDataNv.Get(i));
					startTextBaitai.Append(enter);
				}
			}
			// Measured after the loop, so it includes every text part appended above.
			fullLength += startTextBaitai.GetByteLength();
			start.Add(startTextBaitai);

			// 送信データサイズ加算
			int imageCount = 0;
			// Carries whether the previous item's file exists, because a file's bytes are not
			// followed by CRLF in their own chunk; the next chunk has to supply it.
			bool imageExists = false;
			foreach (ImageDataItem item in prmFileList)
			{
				PostFileAndTextDataItem imageTextBaitai = new PostFileAndTextDataItem(item.FileDataName, prmEnc);
				// The previous file part ended with raw bytes, so this chunk starts with CRLF
				// before its boundary line. For a missing previous file the empty body already
				// ended with CRLF, and none is added.
				if (imageExists && imageCount > 0)
				{
					imageTextBaitai.Append(enter);
				}
				// From here on imageExists refers to this item's own file.
				imageExists = item.IsFileExists();
				if (imageExists)
				{
					// A non-empty FilePath tells the write loop to stream this file after the
					// header chunk.
					imageTextBaitai.FilePath = item.FilePath;
				}
				else
				{
					// '' means nothing is streamed for this part after its header.
					imageTextBaitai.FilePath = "";
				}

				imageTextBaitai.Append(hyphen);
				imageTextBaitai.Append(boundary);
				imageTextBaitai.Append(enter);
				imageTextBaitai.Append("Content-Disposition: form-data; name=\"" + item.FileDataName + "\"; ");
				// An explicit FileName wins; otherwise an existing file is named from its path,
				// and a missing one gets filename "".
				if (item.HasFileName())
				{
					imageTextBaitai.Append("filename=\"" + item.FileName + "\"");
				}
				else
				{
					if (imageExists)
					{
						imageTextBaitai.Append("filename=\"" + item.GetFileNameFromFilePath() + "\"");
					}
					else
					{
						imageTextBaitai.Append("filename=\"\"");
					}
				}
				// Ends the Content-Disposition line; the Content-Type line comes next.
				imageTextBaitai.Append(enter);
				// The two CRLFs below end the header and leave a blank line. For a missing file the
				// octet-stream branch adds one more CRLF, which serves as its empty body.
				if (imageExists && item.HasContentType())
				{
					imageTextBaitai.Append("Content-Type: ");
					imageTextBaitai.Append(item.ContentType);
				}
				else
				{
					// Used when the file is missing or has no content type of its own.
					imageTextBaitai.Append("Content-Type: application/octet-stream");
					if (!imageExists)
					{
						// For a missing file this CRLF, after the two added below, leaves an empty
						// body ended by CRLF before the next boundary.
						imageTextBaitai.Append(enter);
					}
				}
				imageTextBaitai.Append(enter);
				imageTextBaitai.Append(enter);
				// item.Length is added for every item, existing or not, so it must equal the
				// number of bytes the loop streams: the file size, or 0 for a part without
				// FilePath.
				fullLength += item.Length;
				fullLength += imageTextBaitai.GetByteLength();
				images.Add(imageTextBaitai);

				imageCount++;
			}

			// 送信を見越してContent-Lenghthをあらかじめセット
			PostFileAndTextDataItem endTextBaitai = new PostFileAndTextDataItem("end", prmEnc);
			// If the last item's file existed, its bytes still need a CRLF before the closing
			// boundary.
			if (imageExists)
			{
				endTextBaitai.Append(enter);
			}
			endTextBaitai.Append(hyphen);
			endTextBaitai.Append(boundary);
			endTextBaitai.Append(hyphen);
			endTextBaitai.Append(enter);

			fullLength += endTextBaitai.GetByteLength();
			end.Add(endTextBaitai);

			// Set before GetRequestStream, since HttpWebRequest needs the length before the body
			// is written.
			wr.ContentLength = fullLength;
			bodyGroups.Add(start);
			bodyGroups.Add(images);
			bodyGroups.Add(end);

			// One 4096-byte buffer shared by every file copy below.
			byte[] buf = new byte[4096];
			int readSize = 0;
			//リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
			using (System.IO.Stream reqStream = wr.GetRequestStream())
			{
				// 文字列として送信
				foreach (PostFileAndTextData<PostFileAndTextDataItem> parents in bodyGroups)
				{
					foreach (PostFileAndTextDataItem childs in parents)
					{
						// The text chunk comes first, so a part's header always precedes its file
						// bytes.
						reqStream.Write(childs.ToByte(), 0, childs.GetByteLength());
						// バイナリとして送信
						if(parents.GroupName == "image" && childs.HasFilePath())
						{
							// The file is opened only now, at write time, so it must still exist
							// and have the length counted as item.Length.
							using (FileStream fs = new FileStream(childs.FilePath, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
							{
								buf = new byte[4096];
								readSize = 0;
								while (true)
								{
									readSize = fs.Read(buf, 0, buf.Length);
									if (readSize == 0)
									{
										break;
									}
									reqStream.Write(buf, 0, readSize);
								}
							}
						}
					}
				}

			}// end using

			// レスポンスを返してデータを取得
			HttpWebResponse res = (HttpWebResponse)wr.GetResponse();
			Stream resStream = res.GetResponseStream();

			using (StreamReader sr = new StreamReader(resStream, prmEnc))
			{
				result = sr.ReadToEnd();
			}

			return result;
		}

		/// <summary>
		/// Same image upload as the NameValueCollection overload, but the text fields come from
		/// PostBaitaiData groups, where IsSeparate gives one part with GetValues() and otherwise
		/// one part per child item.
		/// </summary>
		public string UploadFileAndData(ImageData<ImageDataItem> prmFileList, string prmUrl, PostBaitaiData<PostBaitaiData<PostBaitaiDataItem>> prmPostData, Encoding prmEnc, string prmUserAgent, string prmReferer)
		{
			PostFileAndTextData<PostFileAndTextData<PostFileAndTextDataItem>> bodyGroups = new PostFileAndTextData<PostFileAndTextData<PostFileAndTextDataItem>>("root");
			PostFileAndTextData<PostFileAndTextDataItem> start = new PostFileAndTextData<PostFileAndTextDataItem>("start");
			PostFileAndTextData<PostFileAndTextDataItem> images = new PostFileAndTextData<PostFileAndTextDataItem>("image");
			PostFileAndTextData<PostFileAndTextDataItem> end = new PostFileAndTextData<PostFileAndTextDataItem>("end");

			long fullLength = 0;

			string result;
			// アップする内容の情報
			string boundary = Environment.TickCount.ToString();
			string enter = "\r\n";
			string hyphen = "--";

			// HTTPRequest開始
			HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(prmUrl);
			wr.CookieContainer = this.CookieContainer;
			wr.Method = "POST";
			wr.UserAgent = prmUserAgent;
			wr.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
			ServicePoint sp = wr.ServicePoint;
			if (sp == null)
			{
				sp = ServicePointManager.FindServicePoint(new Uri(prmUrl));
			}
			if (sp.Expect100Continue)
			{
				sp.Expect100Continue = false;
			}
			if (sp.ConnectionLimit != 10)
			{
				sp.ConnectionLimit = 10;
			}
			if (sp.MaxIdleTime != 1000)
			{
				sp.MaxIdleTime = 1000;
			}

			// "multipart/form-data; boundary=値"という形式で、HTTPリクエストヘッダにて
			// Content-Typeを指定し、boundaryの値を指定してください
			wr.ContentType = "multipart/form-data; boundary=" + boundary;
			wr.Referer = prmReferer;

			PostFileAndTextDataItem startTextBaitai = new PostFileAndTextDataItem("start", prmEnc);
			// ファイルデータを除く全送信情報
			foreach (PostBaitaiData<PostBaitaiDataItem> dataItem in prmPostData)
			{
				// IsSeparate yields a single part, the reverse of the prmSeparate flag in the
				// NameValueCollection overloads.
				if (dataItem.IsSeparate)
				{
					// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
					startTextBaitai.Append(hyphen);
					startTextBaitai.Append(boundary);
					startTextBaitai.Append(enter);
					startTextBaitai.Append("Content-Disposition: form-data; name=\"");
					startTextBaitai.Append(dataItem.DataName);
					startTextBaitai.Append("\"");
					startTextBaitai.Append(enter);
					startTextBaitai.Append(enter);
					// 開発環境に合った文字コードでエンコード
					startTextBaitai.Append(dataItem.GetValues());
					startTextBaitai.Append(enter);
				}
				else
				{
					// Each child value gets its own part under the group's DataName.
					foreach(PostBaitaiDataItem baitaiDataItem in dataItem)
					{
						// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
						startTextBaitai.Append(hyphen);
						startTextBaitai.Append(boundary);
						startTextBaitai.Append(enter);
						startTextBaitai.Append("Content-Disposition: form-data; name=\"");
						startTextBaitai.Append(dataItem.DataName);
						startTextBaitai.Append("\"");
						startTextBaitai.Append(enter);
						startTextBaitai.Append(enter);
						// 開発環境に合った文字コードでエンコード
						startTextBaitai.Append(baitaiDataItem.Value);
						startTextBaitai.Append(enter);
					}
				}
			}
			// Covers all group parts appended above.
			fullLength += startTextBaitai.GetByteLength();
			start.Add(startTextBaitai);

			// 送信データサイズ加算
			int imageCount = 0;
			bool imageExists = false;
			foreach (ImageDataItem item in prmFileList)
			{
				PostFileAndTextDataItem imageTextBaitai = new PostFileAndTextDataItem(item.FileDataName, prmEnc);
				// Adds the CRLF that ends the previous file's bytes, as in the NameValueCollection
				// overload.
				if (imageExists && imageCount > 0)
				{
					imageTextBaitai.Append(enter);
				}
				imageExists = item.IsFileExists();
				if (imageExists)
				{
					imageTextBaitai.FilePath = item.FilePath;
				}
				else
				{
					imageTextBaitai.FilePath = "";
				}

				imageTextBaitai.Append(hyphen);
				imageTextBaitai.Append(boundary);
				imageTextBaitai.Append(enter);
				// Here the semicolon is followed directly by filename, with no space, unlike the
				// NameValueCollection overload.
				imageTextBaitai.Append("Content-Disposition: form-data; name=\"" + item.FileDataName + "\";");
				if (item.HasFileName())
				{
					imageTextBaitai.Append("filename=\"" + item.FileName + "\"");
				}
				else
				{
					if (imageExists)
					{
						imageTextBaitai.Append("filename=\"" + item.GetFileNameFromFilePath() + "\"");
					}
					else
					{
						imageTextBaitai.Append("filename=\"\"");
					}
				}
				imageTextBaitai.Append(enter);
				if (imageExists && item.HasContentType())
				{
					imageTextBaitai.Append("Content-Type: ");
					// The item's own content type is used only when its file exists.
					imageTextBaitai.Append(item.ContentType);
				}
				else
				{
					imageTextBaitai.Append("Content-Type: application/octet-stream");
					if (!imageExists)
					{
						imageTextBaitai.Append(enter);
					}
				}
				imageTextBaitai.Append(enter);
				imageTextBaitai.Append(enter);
				// item.Length must match the bytes streamed for this part, which is 0 when
				// FilePath is ''.
				fullLength += item.Length;
				fullLength += imageTextBaitai.GetByteLength();
				images.Add(imageTextBaitai);

				imageCount++;
			}

			// 送信を見越してContent-Lenghthをあらかじめセット
			PostFileAndTextDataItem endTextBaitai = new PostFileAndTextDataItem("end", prmEnc);
			// Closes the last file's bytes with CRLF before the final boundary when that file
			// existed.
			if (imageExists)
			{
				endTextBaitai.Append(enter);
			}
			endTextBaitai.Append(hyphen);
			endTextBaitai.Append(boundary);
			endTextBaitai.Append(hyphen);
			endTextBaitai.Append(enter);

			fullLength += endTextBaitai.GetByteLength();
			end.Add(endTextBaitai);

			wr.ContentLength = fullLength;
			bodyGroups.Add(start);
			bodyGroups.Add(images);
			bodyGroups.Add(end);

			byte[] buf = new byte[4096];
			int readSize = 0;
			//リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
			using (System.IO.Stream reqStream = wr.GetRequestStream())
			{
				// 文字列として送信
				foreach (PostFileAndTextData<PostFileAndTextDataItem> parents in bodyGroups)
				{
					foreach (PostFileAndTextDataItem childs in parents)
					{
						// Writes exactly GetByteLength bytes, the same number added to fullLength.
						reqStream.Write(childs.ToByte(), 0, childs.GetByteLength());
						// バイナリとして送信
						if (parents.GroupName == "image" && childs.HasFilePath())
						{
							// Opened at send time; the file must still match the length counted
							// earlier.
							using (FileStream fs = new FileStream(childs.FilePath, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
							{
								buf = new byte[4096];
								readSize = 0;
								while (true)
								{
									readSize = fs.Read(buf, 0, buf.Length);
									if (readSize == 0)
									{
										break;
									}
									reqStream.Write(buf, 0, readSize);
								}
							}
						}
					}
				}

			}// end using

			// レスポンスを返してデータを取得
			HttpWebResponse res = (HttpWebResponse)wr.GetResponse();
			Stream resStream = res.GetResponseStream();

			using (StreamReader sr = new StreamReader(resStream, prmEnc))
			{
				result = sr.ReadToEnd();
			}

			return result;
		}

		/// <summary>
		/// Image upload where each item names a URL instead of a file. Each image is downloaded and
		/// re-encoded once to measure its length, and again during the write to send it. Both
		/// encodings must give the same byte count for Content-Length to hold.
		/// </summary>
		public string UploadFileAndData(List<ImageUrlDataItem> prmFileList, string prmUrl, System.Collections.Specialized.NameValueCollection prmPostDataNv, Encoding prmEnc, string prmUserAgent, string prmReferer, bool prmSeparate)
		{
			PostFileAndTextData<PostFileAndTextData<PostFileAndTextDataItem>> bodyGroups = new PostFileAndTextData<PostFileAndTextData<PostFileAndTextDataItem>>("root");
			PostFileAndTextData<PostFileAndTextDataItem> start = new PostFileAndTextData<PostFileAndTextDataItem>("start");
			PostFileAndTextData<PostFileAndTextDataItem> images = new PostFileAndTextData<PostFileAndTextDataItem>("image");
			PostFileAndTextData<PostFileAndTextDataItem> end = new PostFileAndTextData<PostFileAndTextDataItem>("end");

			long fullLength = 0;

			string result;
			// アップする内容の情報
			string boundary = Environment.TickCount.ToString();
			string enter = "\r\n";
			string hyphen = "--";

			// HTTPRequest開始
			HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(prmUrl);
			wr.CookieContainer = this.CookieContainer;
			wr.Method = "POST";
			wr.UserAgent = prmUserAgent;
			wr.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
			ServicePoint sp = wr.ServicePoint;
			if (sp == null)
			{
				sp = ServicePointManager.FindServicePoint(new Uri(prmUrl));
			}
			if (sp.Expect100Continue)
			{
				sp.Expect100Continue = false;
			}
			if (sp.ConnectionLimit != 10)
			{
				sp.ConnectionLimit = 10;
			}
			if (sp.MaxIdleTime != 1000)
			{
				sp.MaxIdleTime = 1000;
			}

			// "multipart/form-data; boundary=値"という形式で、HTTPリクエストヘッダにて
			// Content-Typeを指定し、boundaryの値を指定してください
			wr.ContentType = "multipart/form-data; boundary=" + boundary;
			wr.Referer = prmReferer;

			PostFileAndTextDataItem startTextBaitai = new PostFileAndTextDataItem("start", prmEnc);
			// ファイルデータを除く全送信情報
			for (int i = 0; i < prmPostDataNv.Count; i++)
			{
				if (prmSeparate)
				{
					string[] values = prmPostDataNv.GetValues(i);
					for (int j = 0; j < values.Length; j++)
					{
						// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
						startTextBaitai.Append(hyphen);
						startTextBaitai.Append(boundary);
						startTextBaitai.Append(enter);
						startTextBaitai.Append("Content-Disposition: form-data; name=\"");
						startTextBaitai.Append(prmPostDataNv.GetKey(i));
						startTextBaitai.Append("\"");
						startTextBaitai.Append(enter);
						startTextBaitai.Append(enter);
						// 開発環境に合った文字コードでエンコード
						startTextBaitai.Append(values[j]);
						startTextBaitai.Append(enter);
					}
				}
				else
				{
					// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
					startTextBaitai.Append(hyphen);
					startTextBaitai.Append(boundary);
					startTextBaitai.Append(enter);
					startTextBaitai.Append("Content-Disposition: form-data; name=\"");
					startTextBaitai.Append(prmPostDataNv.GetKey(i));
					startTextBaitai.Append("\"");
					startTextBaitai.Append(enter);
					startTextBaitai.Append(enter);
					// 開発環境に合った文字コードでエンコード
					startTextBaitai.Append(prmPostDataNv.Get(i));
					startTextBaitai.Append(enter);
				}
			}
			fullLength += startTextBaitai.GetByteLength();
			start.Add(startTextBaitai);

			// 送信データサイズ加算
			int imageCount = 0;
			bool imageExists = false;
			foreach (ImageUrlDataItem item in prmFileList)
			{
				// Header chunk for this item, named by its form field.
				PostFileAndTextDataItem imageTextBaitai = new PostFileAndTextDataItem(item.FileDataName, prmEnc);

				// Ends the previous image's bytes with CRLF when that image was sent.
				if (imageExists && imageCount > 0)
				{
					imageTextBaitai.Append(enter);
				}
				// From here on imageExists tells whether this item's own image was read.
				imageExists = false;

				try
				{
					// An empty Url skips the download, and the part is sent with filename "" and
					// no content.
					if (item.Url != "")
					{
						// DownloadBmpEasy returns null on failure. The part then stays without
						// content and without FilePath, so the write loop sends nothing for it.
						System.Drawing.Bitmap imgC = DownloadBmpEasy(item.Url);
						if (imgC != null)
						{
							using (System.IO.MemoryStream memImg = new System.IO.MemoryStream())
							{
								// The format follows the URL text: a URL containing '.gif' or
								// '.GIF' is saved as GIF, '.png' or '.PNG' as PNG, anything else
								// as JPEG. For a path ending in photo.PNG the image is re-encoded
								// as PNG.
								System.Drawing.Imaging.ImageFormat f = System.Drawing.Imaging.ImageFormat.Jpeg;
								if (item.Url.Contains(".gif") || item.Url.Contains(".GIF"))
								{
									f = System.Drawing.Imaging.ImageFormat.Gif;
								}
								else if (item.Url.Contains(".png") || item.Url.Contains(".PNG"))
								{
									f = System.Drawing.Imaging.ImageFormat.Png;
								}
								// The byte count comes from this re-encoding, not from the
								// downloaded file, so it matches what the write loop produces by
								// encoding the same way.
								imgC.Save(memImg, f);
								imgC.Dispose();
								// Stored on the item, which is added to fullLength below.
								item.Length = memImg.Length;
								imageExists = true;
								// The URL is kept in FilePath so the write loop downloads the
								// image again.
								imageTextBaitai.FilePath = item.Url;
							}
						}
					}
				}
				catch
				{
					// Any failure while downloading or encoding sends the part with no content.
					imageExists = false;
				}

				imageTextBaitai.Append(hyphen);
				imageTextBaitai.Append(boundary);
				imageTextBaitai.Append(enter);
				imageTextBaitai.Append("Content-Disposition: form-data; name=\"" + item.FileDataName + "\"; ");
				if (item.HasFileName())
				{
					imageTextBaitai.Append("filename=\"" + item.FileName + "\"");
				}
				else
				{
					if (imageExists)
					{
						// A name derived by the item itself from its Url, used when no FileName
						// was given.
						imageTextBaitai.Append("filename=\"" + item.GetFileName() + "\"");
					}
					else
					{
						imageTextBaitai.Append("filename=\"\"");
					}
				}
				imageTextBaitai.Append(enter);
				if (imageExists && item.HasContentType())
				{
					imageTextBaitai.Append("Content-Type: ");
					imageTextBaitai.Append(item.ContentType);
				}
				else
				{
					imageTextBaitai.Append("Content-Type: application/octet-stream");
					if (!imageExists)
					{
						imageTextBaitai.Append(enter);
					}
				}
				imageTextBaitai.Append(enter);
				imageTextBaitai.Append(enter);
				// Length stays at whatever the item held before when the download did not succeed;
				// for the body to match, that value must be 0 in that case.
				fullLength += item.Length;
				fullLength += imageTextBaitai.GetByteLength();
				images.Add(imageTextBaitai);

				imageCount++;
			}

			// 送信を見越してContent-Lenghthをあらかじめセット
			PostFileAndTextDataItem endTextBaitai = new PostFileAndTextDataItem("end", prmEnc);
			// Closes the last image's bytes with CRLF before the final boundary.
			if (imageExists)
			{
				endTextBaitai.Append(enter);
			}
			endTextBaitai.Append(hyphen);
			endTextBaitai.Append(boundary);
			endTextBaitai.Append(hyphen);
			endTextBaitai.Append(enter);

			fullLength += endTextBaitai.GetByteLength();
			end.Add(endTextBaitai);

			wr.ContentLength = fullLength;
			bodyGroups.Add(start);
			bodyGroups.Add(images);
			bodyGroups.Add(end);

			byte[] buf = new byte[4096];
			int readSize = 0;
			//リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
			using (System.IO.Stream reqStream = wr.GetRequestStream())
			{
				// 文字列として送信
				foreach (PostFileAndTextData<PostFileAndTextDataItem> parents in bodyGroups)
				{
					foreach (PostFileAndTextDataItem childs in parents)
					{
						reqStream.Write(childs.ToByte(), 0, childs.GetByteLength());
						// バイナリとして送信
						if (parents.GroupName == "image" && childs.HasFilePath())
						{
							// The image is downloaded and encoded a second time here, now to be
							// written.
							using (MemoryStream memImg = new MemoryStream())
							{
								// Same URL as during measuring; a different image at write time
								// would change the byte count.
								System.Drawing.Bitmap imgC = DownloadBmpEasy(childs.FilePath);
								System.Drawing.Imaging.ImageFormat f = System.Drawing.Imaging.ImageFormat.Jpeg;
								if (childs.FilePath.Contains(".gif") || childs.FilePath.Contains(".GIF"))
								{
									f = System.Drawing.Imaging.ImageFormat.Gif;
								}
								else if (childs.FilePath.Contains(".png") || childs.FilePath.Contains(".PNG"))
								{
									f = System.Drawing.Imaging.ImageFormat.Png;
								}
								// Same format choice as during measuring, so the encoded size is
								// expected to match.
								imgC.Save(memImg, f);
								imgC.Dispose();
								// Save leaves the position at the end, so it is reset to 0 before
								// copying into the request stream.
								memImg.Position = 0;
								buf = new byte[4096];
								readSize = 0;
								while (true)
								{
									readSize = memImg.Read(buf, 0, buf.Length);
									if (readSize == 0)
									{
										break;
									}
									reqStream.Write(buf, 0, readSize);
								}
							}
						}
					}
				}

			}// end using

			// レスポンスを返してデータを取得
			HttpWebResponse res = (HttpWebResponse)wr.GetResponse();
			Stream resStream = res.GetResponseStream();

			using (StreamReader sr = new StreamReader(resStream, prmEnc))
			{
				result = sr.ReadToEnd();
			}

			return result;
		}



		/// <summary>
		/// Image upload like the ImageData overload, with HTTP Basic authentication. It sends an
		/// Authorization header on the first request and also supplies a CredentialCache for a
		/// challenge.
		/// </summary>
		public string UploadFileAndDataWithBasicAuth(ImageData<ImageDataItem> prmFileList, string prmUrl, System.Collections.Specialized.NameValueCollection prmPostDataNv, Encoding prmEnc, string prmUserAgent, string prmReferer, bool prmSeparate, string prmBasicUrl, string prmBasicId, string prmBasicPassword)
		{
			PostFileAndTextData<PostFileAndTextData<PostFileAndTextDataItem>> bodyGroups = new PostFileAndTextData<PostFileAndTextData<PostFileAndTextDataItem>>("root");
			PostFileAndTextData<PostFileAndTextDataItem> start = new PostFileAndTextData<PostFileAndTextDataItem>("start");
			PostFileAndTextData<PostFileAndTextDataItem> images = new PostFileAndTextData<PostFileAndTextDataItem>("image");
			PostFileAndTextData<PostFileAndTextDataItem> end = new PostFileAndTextData<PostFileAndTextDataItem>("end");

			// The cache entry applies to URLs under prmBasicUrl with the 'Basic' scheme.
			CredentialCache credentialCache = new CredentialCache();
			credentialCache.Add(new Uri(prmBasicUrl), "Basic", new NetworkCredential(prmBasicId, prmBasicPassword));

			long fullLength = 0;

			string result;
			// アップする内容の情報
			string boundary = Environment.TickCount.ToString();
			string enter = "\r\n";
			string hyphen = "--";

			// HTTPRequest開始
			HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(prmUrl);
			wr.CookieContainer = this.CookieContainer;
			wr.Method = "POST";
			wr.UserAgent = prmUserAgent;
			// Basic credentials are 'id:password' encoded as ASCII and then Base64, sent as 'Basic
			// <base64>'.
			string info = prmBasicId + ":" + prmBasicPassword;
			Encoding enc = Encoding.ASCII;
			byte[] bs = enc.GetBytes(info);
			info = Convert.ToBase64String(bs);
			// Adding the header directly sends the credentials with the first request instead of
			// waiting for a 401 challenge.
			Authorization a = new Authorization("Basic" + " " + info, true);
			wr.Headers.Add("Authorization", a.Message);
			wr.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
			// Credentials are consulted if the server still answers with a challenge.
			wr.Credentials = credentialCache;
			ServicePoint sp = wr.ServicePoint;
			if (sp == null)
			{
				sp = ServicePointManager.FindServicePoint(new Uri(prmUrl));
			}
			if (sp.Expect100Continue)
			{
				sp.Expect100Continue = false;
			}
			if (sp.ConnectionLimit != 10)
			{
				sp.ConnectionLimit = 10;
			}
			if (sp.MaxIdleTime != 1000)
			{
				sp.MaxIdleTime = 1000;
			}

			// "multipart/form-data; boundary=値"という形式で、HTTPリクエストヘッダにて
			// Content-Typeを指定し、boundaryの値を指定してください
			wr.ContentType = "multipart/form-data; boundary=" + boundary;
			wr.Referer = prmReferer;

			PostFileAndTextDataItem startTextBaitai = new PostFileAndTextDataItem("start", prmEnc);
			// ファイルデータを除く全送信情報
			for (int i = 0; i < prmPostDataNv.Count; i++)
			{
				if (prmSeparate)
				{
					string[] values = prmPostDataNv.GetValues(i);
					for (int j = 0; j < values.Length; j++)
					{
						// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
						startTextBaitai.Append(hyphen);
						startTextBaitai.Append(boundary);
						startTextBaitai.Append(enter);
						startTextBaitai.Append("Content-Disposition: form-data; name=\"");
						startTextBaitai.Append(prmPostDataNv.GetKey(i));
						startTextBaitai.Append("\"");
						startTextBaitai.Append(enter);
						startTextBaitai.Append(enter);
						// 開発環境に合った文字コードでエンコード
						startTextBaitai.Append(values[j]);
						startTextBaitai.Append(enter);
					}
				}
				else
				{
					// "---"に続いて、Boundaryの値と"\r\n"続き、２回目以降からは"\r\n"から続きます
					startTextBaitai.Append(hyphen);
					startTextBaitai.Append(boundary);
					startTextBaitai.Append(enter);
					startTextBaitai.Append("Content-Disposition: form-data; name=\"");
					startTextBaitai.Append(prmPostDataNv.GetKey(i));
					startTextBaitai.Append("\"");
					startTextBaitai.Append(enter);
					startTextBaitai.Append(enter);
					// 開発環境に合った文字コードでエンコード
					startTextBaitai.Append(prmPostDataNv.Get(i));
					startTextBaitai.Append(enter);
				}
			}
			fullLength += startTextBaitai.GetByteLength();
			start.Add(startTextBaitai);

			// 送信データサイズ加算
			int imageCount = 0;
			bool imageExists = false;
			foreach (ImageDataItem item in prmFileList)
			{
				PostFileAndTextDataItem imageTextBaitai = new PostFileAndTextDataItem(item.FileDataName, prmEnc);
				if (imageExists && imageCount > 0)
				{
					imageTextBaitai.Append(enter);
				}
				imageExists = item.IsFileExists();
				if (imageExists)
				{
					imageTextBaitai.FilePath = item.FilePath;
				}
				else
				{
					imageTextBaitai.FilePath = "";
				}

				imageTextBaitai.Append(hyphen);
				imageTextBaitai.Append(boundary);
				imageTextBaitai.Append(enter);
				// No space between the semicolon and filename, as in the PostBaitaiData overload.
				imageTextBaitai.Append("Content-Disposition: form-data; name=\"" + item.FileDataName + "\";");
				if (item.HasFileName())
				{
					imageTextBaitai.Append("filename=\"" + item.FileName + "\"");
				}
				else
				{
					if (imageExists)
					{
						imageTextBaitai.Append("filename=\"" + item.GetFileNameFromFilePath() + "\"");
					}
					else
					{
						imageTextBaitai.Append("filename=\"\"");
					}
				}
				imageTextBaitai.Append(enter);
				if (imageExists && item.HasContentType())
				{
					imageTextBaitai.Append("Content-Type: ");
					imageTextBaitai.Append(item.ContentType);
				}
				else
				{
					imageTextBaitai.Append("Content-Type: application/octet-stream");
					if (!imageExists)
					{
						imageTextBaitai.Append(enter);
					}
				}
				imageTextBaitai.Append(enter);
				imageTextBaitai.Append(enter);
				// item.Length must equal the file size streamed below, or 0 for a missing file.
				fullLength += item.Length;
				fullLength += imageTextBaitai.GetByteLength();
				images.Add(imageTextBaitai);

				imageCount++;
			}

			// 送信を見越してContent-Lenghthをあらかじめセット
			PostFileAndTextDataItem endTextBaitai = new PostFileAndTextDataItem("end", prmEnc);
			if (imageExists)
			{
				endTextBaitai.Append(enter);
			}
			endTextBaitai.Append(hyphen);
			endTextBaitai.Append(boundary);
			endTextBaitai.Append(hyphen);
			endTextBaitai.Append(enter);

			fullLength += endTextBaitai.GetByteLength();
			end.Add(endTextBaitai);

			wr.ContentLength = fullLength;
			bodyGroups.Add(start);
			bodyGroups.Add(images);
			bodyGroups.Add(end);

			byte[] buf = new byte[4096];
			int readSize = 0;
			//リクエストストリームを返し、リモートへデータ送信使用にストリームを開く
			using (System.IO.Stream reqStream = wr.GetRequestStream())
			{
				// 文字列として送信
				foreach (PostFileAndTextData<PostFileAndTextDataItem> parents in bodyGroups)
				{
					foreach (PostFileAndTextDataItem childs in parents)
					{
						reqStream.Write(childs.ToByte(), 0, childs.GetByteLength());
						// バイナリとして送信
						if (parents.GroupName == "image" && childs.HasFilePath())
						{
							// The file is streamed right after its header chunk, and the next
							// chunk starts with the CRLF that ends it.
							using (FileStream fs = new FileStream(childs.FilePath, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
							{
								buf = new byte[4096];
								readSize = 0;
								while (true)
								{
									readSize = fs.Read(buf, 0, buf.Length);
									if (readSize == 0)
									{
										break;
									}
									reqStream.Write(buf, 0, readSize);
								}
							}
						}
					}
				}

			}// end using

			// レスポンスを返してデータを取得
			HttpWebResponse res = (HttpWebResponse)wr.GetResponse();
			Stream resStream = res.GetResponseStream();

			using (StreamReader sr = new StreamReader(resStream, prmEnc))
			{
				result = sr.ReadToEnd();
			}

			return result;
		}

		/// <summary>
		/// URLからBitmapを簡易取得
		/// </summary>
		public System.Drawing.Bitmap DownloadBmpEasy(string prmUrl)
		{
			// Returns null when the download or decoding fails; the URL-image upload checks for
			// that null before using the image.
			System.Drawing.Bitmap bmp = null;

			try
			{
				// Goes through GetWebRequest, so the shared cookies and headers of this instance
				// apply to the image request. GDI+ reads a bitmap's stream again when it is saved,
				// so the image is copied to a memory stream that stays open with the bitmap.
				MemoryStream memStream = new MemoryStream();
				using (Stream urlStream = OpenRead(prmUrl))
				{
					urlStream.CopyTo(memStream);
				}
				// The bitmap keeps reading memStream, so the stream is not disposed here.
				bmp = new System.Drawing.Bitmap(memStream);
			}
			catch
			{
				// bmp is still null here unless construction succeeded, so a failure always yields
				// null.
				return bmp;
			}

			return bmp;
		}

		/// <summary>
		/// アップロード
		/// </summary>
		public byte[] UploadData(string prmUrl, PostBaitaiData<PostBaitaiData<PostBaitaiDataItem>> prmPostData, Encoding prmEnc, string prmUserAgent, string prmContentType, bool prmAllowAutoRedirect)
		{
			// ファイルデータを除く全送信情報
			PostFileAndTextDataItem all = new PostFileAndTextDataItem("all", prmEnc);

			// Added to the WebClient Headers, so they go out through GetWebRequest with the rest
			// of the client settings.
			Headers.Add("User-Agent", prmUserAgent);
			Headers.Add("Content-Type", prmContentType);
			// Overwrites the instance flag; it stays in effect for every later call that reads it.
			AllowAutoRidirect = prmAllowAutoRedirect;
			// stop counts groups, not items. So "&" is left out only after the last pair of the
			// last group; the children of a non-separate group are all joined with "&".
			int stop = prmPostData.Count;
			// Counts the groups handled so far, compared with stop to decide whether '&' follows.
			int now = 0;

			foreach (PostBaitaiData<PostBaitaiDataItem> dataItem in prmPostData)
			{
				// A separate group sends one pair, its name and its GetValues() result, both
				// URL-encoded with prmEnc.
				if (dataItem.IsSeparate)
				{
					all.Append(System.Web.HttpUtility.UrlEncode(dataItem.DataName, prmEnc));
					all.Append("=");
					// '&' follows unless this is the last group.
					all.Append(System.Web.HttpUtility.UrlEncode(dataItem.GetValues(), prmEnc));
					if (now < stop - 1)
					{
						all.Append("&");
					}
				}
				else
				{
					// Counts this group's children so the last one of the last group gets no '&'.
					int child = 0;
					foreach(PostBaitaiDataItem childDataItem in dataItem)
					{
						all.Append(System.Web.HttpUtility.UrlEncode(dataItem.DataName, prmEnc));
						all.Append("=");
						all.Append(System.Web.HttpUtility.UrlEncode(childDataItem.Value, prmEnc));

						child++;
						// For groups [A separate 'x'] and [B with values 1 and 2], stop is 2. A
						// gives 'A=x&'. B's first child gives 'B=1&' because 1 < 2, and its second
						// gives 'B=2', so the body is 'A=x&B=1&B=2'.
						if (now < stop - 1 || child < dataItem.Count)
						{
							all.Append("&");
						}
					}
				}
				now++;
			}

			// The base UploadData sends the encoded text through GetWebRequest, so cookies,
			// headers and the redirect flag set above apply.
			byte[] result = this.UploadData(prmUrl, all.ToByte());
			return result;
		}

		public byte[] UploadData(string prmUrl, PostBaitaiData<PostBaitaiData<PostBaitaiDataItem>> prmPostData, Encoding prmEnc, string prmUserAgent, string prmContentType, bool prmAllowAutoRedirect, string prmReferer)
		{
			// ファイルデータを除く全送信情報
			PostFileAndTextDataItem all = new PostFileAndTextDataItem("all", prmEnc);

			Headers.Add("User-Agent", prmUserAgent);
			Headers.Add("Content-Type", prmContentType);
			AllowAutoRidirect = prmAllowAutoRedirect;
			// Referer is stored on the instance. The one-argument DownloadStringEasy and the
			// two-argument UploadStringEasy read it when they add headers, so it stays set for
			// them.
			Referer = prmReferer;
			int stop = prmPostData.Count;
			int now = 0;

			foreach (PostBaitaiData<PostBaitaiDataItem> dataItem in prmPostData)
			{
				if (dataItem.IsSeparate)
				{
					all.Append(System.Web.HttpUtility.UrlEncode(dataItem.DataName, prmEnc));
					all.Append("=");
					all.Append(System.Web.HttpUtility.UrlEncode(dataItem.GetValues(), prmEnc));
					if (now < stop - 1)
					{
						all.Append("&");
					}
				}
				else
				{
					int child = 0;
					foreach (PostBaitaiDataItem childDataItem in dataItem)
					{
						all.Append(System.Web.HttpUtility.UrlEncode(dataItem.DataName, prmEnc));
						all.Append("=");
						all.Append(System.Web.HttpUtility.UrlEncode(childDataItem.Value, prmEnc));

						child++;
						// Same rule as the overload above: the only pair without '&' is the last
						// child of the last group.
						if (now < stop - 1 || child < dataItem.Count)
						{
							all.Append("&");
						}
					}
				}
				now++;
			}

			// Sent as a POST through WebClient, with the Content-Type and User-Agent added above.
			byte[] result = this.UploadData(prmUrl, all.ToByte());
			return result;
		}
	}
}
