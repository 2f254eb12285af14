/*
 * Turns CGI reply bodies from a device into result objects. Each analyzer has one Analyze method
 * that receives the reply text (or raw bytes for the download variant), the HTTP status and an
 * authentication flag, and returns an untyped object that the caller must cast. Text replies are
 * read as key=value lines ended by CRLF. Most analyzers create a result, clear it, store the
 * status, and fill it only when the status is OK and the body is non-empty. Parse failures are
 * mostly caught inside Analyze and leave the result cleared or null. The authenticationErr
 * argument is not read by any analyzer here.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Net;

using Lorvolin.Bus.Asx.FW.CgiLib;
using Lorvolin.Bus.Asx.FW.APLogLib;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
	/// <summary>
	/// Reads a recording-sequence search result. SearchState, EarliestRecording, LatestRecording
	/// and StreamNum are looked up in turn, and a missing one stops the later lookups but keeps
	/// what was already set. Then StreamNum entries are read with keys prefixed by their 1-based
	/// index.
	/// </summary>
	public class GetRecSeqSearchResultsRetAnalyzer : ICgiRetAnalyzer
	{
		public object Analyze(string cgi, HttpStatusCode statusCode, bool authenticationErr)
		{
			GetRecSeqSearchResultsInfoCommon request = new GetRecSeqSearchResultsInfoCommon();
			request.GetRecSeqSearchResultsInfoDataClear();
			APLog.Print(APLog.Category.Common, APLog.LogLevel.Debug, "GetRecordingSummaryRetAnalyzer.Analyze()");
			request.StatusCode = statusCode;

			if (HttpStatusCode.OK == statusCode && !string.IsNullOrEmpty(cgi))
			{
				string value = "";
				int nCountNum = 0;
				try
				{
					bool ret = true;
					if (getResultValue(cgi, "SearchState", ref value))
					{
						request.SearchState = value;

						if (getResultValue(cgi, "EarliestRecording", ref value))
						{
							request.EarliestRecording = value;

							if (getResultValue(cgi, "LatestRecording", ref value))
							{
								request.LatestRecording = value;

								if (getResultValue(cgi, "StreamNum", ref value))
								{
									// int.Parse throws on a non-numeric count, and the catch below
									// then clears the result. For StreamNum=2 the loop looks up
									// 1:DataFrom, 1:DataTo and the optional 1: keys, then the same
									// keys with 2:.
									nCountNum = int.Parse(value);
									request.StreamNum = nCountNum;

									for (int index = 1; index <= nCountNum; index++)
									{
										string strDataFrom;
										string strDataTo;
										string strSimmerTime;
										string strFileName;
										string strEventType;

										// DataFrom and DataTo are required for each entry. A
										// missing one stops the loop and marks the whole result
										// for clearing.
										if (getResultValue(cgi, index.ToString() + ":DataFrom", ref value))
										{
											strDataFrom = value;
										}
										else
										{
											ret = false;
											break;
										}
										if (getResultValue(cgi, index.ToString() + ":DataTo", ref value))
										{
											strDataTo = value;
										}
										else
										{
											ret = false;
											break;
										}
										// SummerTime, FileName and EventType are optional and
										// default to an empty string.
										if (getResultValue(cgi, index.ToString() + ":SummerTime", ref value))
										{
											strSimmerTime = value;
										}
										else
										{
											strSimmerTime = "";
										}
										if (getResultValue(cgi, index.ToString() + ":FileName", ref value))
										{
											strFileName = value;
										}
										else
										{
											strFileName = "";
										}
										if (getResultValue(cgi, index.ToString() + ":EventType", ref value))
										{
											strEventType = value;
										}
										else
										{
											strEventType = "";
										}
										// ret is reassigned by each AddRecord call, so after the
										// loop it holds the last record's outcome or false from a
										// missing required key. The last two arguments are passed
										// empty for this reply type.
										ret = request.AddRecord(strDataFrom, strDataTo, strSimmerTime, strFileName, strEventType, "", "");
									}
								}
							}
						}
					}

					// Clearing discards every record already added, so no partial list is returned
					// when ret is false.
					if (!ret)
					{
						request.GetRecSeqSearchResultsInfoDataClear();
					}
				}
				catch (Exception )
				{
					request.GetRecSeqSearchResultsInfoDataClear();
				}
			}
			return request;
		}

		/// <summary>
		/// Finds the first occurrence of key= anywhere in src, not only at a line start. It returns
		/// the text after it up to the next CRLF, or to the end of src. value is left untouched
		/// when the key is absent. For src A=1 CRLF B=2 and key B, value becomes 2.
		/// </summary>
		private bool getResultValue(string src, string key, ref string value)
		{
			bool ret = false;

			int startIndex = 0;
			int endIndex = 0;
			string strKey = key + "=";
			string strEndPoint = "\r\n";
			startIndex = src.IndexOf(strKey);
			if (startIndex != -1)
			{
				startIndex = startIndex + strKey.Length;
				endIndex = src.IndexOf(strEndPoint, startIndex);
				if (endIndex == -1)
				{
					value = src.Substring(startIndex);
				}
				else
				{
					value = src.Substring(startIndex, endIndex - startIndex);
				}
				ret = true;
			}
			return ret;
		}

	}

	/// <summary>
	/// Reads an SD-card recording list. Records are separated by a blank line, and each line is
	/// index:Key=value, with the index counting from 1 in record order.
	/// </summary>
	class GetSDRecSearchResultsRetAnalyzer : ICgiRetAnalyzer
	{
		public object Analyze(string cgi, HttpStatusCode statusCode, bool authenticationErr)
		{
			APLog.Print(APLog.Category.Common, APLog.LogLevel.Debug, "GetSDRecSearchResultsRetAnalyzer.Analyze()");
			GetRecSeqSearchResultsInfoCommon request = new GetRecSeqSearchResultsInfoCommon();
			request.GetRecSeqSearchResultsInfoDataClear();
			// The incoming status is replaced with OK before it is stored, so the stored
			// StatusCode is always OK and only an empty body skips parsing.
			statusCode = HttpStatusCode.OK;
			request.StatusCode = statusCode;
			if (HttpStatusCode.OK == statusCode && !string.IsNullOrEmpty(cgi))
			{
				int viewIndex = 0;
				// Each blank-line separator becomes a comma and the text is split on commas, so a
				// comma inside a value also splits. For 1:RecStart=a CRLF 1:RecTime=b CRLF CRLF
				// 2:RecStart=c, the first piece holds the two 1: lines.
				string[] record = cgi.Replace("\r\n\r\n", ",").Split(',');	
				try
				{	
					bool ret = true;
					foreach (var item in record)
					{
						// An empty piece, such as the one after a trailing separator, ends the
						// whole scan.
						if (string.IsNullOrEmpty(item)) break;

						string strAlarmType = "";
						string strRecStart = "";
						string strRecTime = "";
						string strSummarTime = "";
						string strDevice = "";
						string strDataFrom = "";
						string strFileName = "";
						foreach (var info in item.Replace("\r\n", ",").Split(','))
						{
							if (string.IsNullOrEmpty(info)) break;
							// Keys are matched with Contains and stripped with Replace using the
							// expected index viewIndex + 1. A record with any other prefix yields
							// no RecStart or RecTime and stops the scan below.
							if (info.Contains((viewIndex + 1).ToString() + ":AlarmType")) strAlarmType = info.Replace((viewIndex + 1).ToString() + ":AlarmType=", "");
							if (info.Contains((viewIndex + 1).ToString() + ":RecStart"))
							{
								strRecStart = info.Replace((viewIndex + 1).ToString() + ":RecStart=", "");
								// An empty RecStart or RecTime marks the result for clearing and
								// stops reading this record's lines.
								if (string.IsNullOrEmpty(strRecStart))
								{
									ret = false;
									break;
								}
							}
							if (info.Contains((viewIndex + 1).ToString() + ":RecTime"))
							{
								strRecTime = info.Replace((viewIndex + 1).ToString() + ":RecTime=", "");
								if (string.IsNullOrEmpty(strRecTime))
								{
									ret = false;
									break;
								}
							}
							if (info.Contains((viewIndex + 1).ToString() + ":SummarTime")) strSummarTime = info.Replace((viewIndex + 1).ToString() + ":SummarTime=", "");
							if (info.Contains((viewIndex + 1).ToString() + ":Device")) strDevice = info.Replace((viewIndex + 1).ToString() + ":Device=", "");
						}
						// At most 30 records are kept. A record lacking RecStart or RecTime ends
						// the scan without being added.
						if (viewIndex >= 30 || string.IsNullOrEmpty(strRecStart) || string.IsNullOrEmpty(strRecTime))
						{
							break;
						}
						// DataFrom and FileName are never set for this reply and are passed empty.
						// RecStart takes the first slot, which the search-results analyzer fills
						// with DataFrom.
						ret = request.AddRecord(strRecStart, strDataFrom, strSummarTime, strFileName, strAlarmType, strRecTime, strDevice);
						viewIndex++;
					}

					// StreamNum is the number of records actually added, not a count read from the
					// reply.
					request.StreamNum = viewIndex;
					if (!ret)
					{
						request.GetRecSeqSearchResultsInfoDataClear();
					}
				}
				catch (Exception)
				{
					APLog.Print(APLog.Category.Common, APLog.LogLevel.Debug, "GetSDRecSearchResultsRetAnalyzer.Analyze() Error");
					request.GetRecSeqSearchResultsInfoDataClear();
				}
			}
			return request;
		}
	}

	/// <summary>
	/// Extracts the DataFrom and DataUntil values of a recording summary. Either field stays as
	/// cleared when its key is missing.
	/// </summary>
	public class GetRecordingSummaryRetAnalyzer : ICgiRetAnalyzer
	{
		public object Analyze(string cgi, HttpStatusCode statusCode, bool authenticationErr)
		{
			GetRecordingSummaryInfoCommon request = new GetRecordingSummaryInfoCommon();
			request.GetRecordingSummaryInfoDataClear();
			APLog.Print(APLog.Category.Common, APLog.LogLevel.Debug, "GetRecordingSummaryRetAnalyzer.Analyze()");
			request.StatusCode = statusCode;

			if (HttpStatusCode.OK == statusCode && !string.IsNullOrEmpty(cgi))
			{
				int startIndex = cgi.IndexOf("DataFrom=");
				int endIndex = 0;
				if (startIndex != -1)
				{
					// 9 is the length of DataFrom=, so startIndex moves to the first character of
					// the value. Without a following CRLF the value runs to the end of the text.
					startIndex = startIndex + 9;
					endIndex = cgi.IndexOf("\r\n", startIndex);
					if (endIndex == -1)
					{
						request.DataFrom = cgi.Substring(startIndex);
					}
					else
					{
						request.DataFrom = cgi.Substring(startIndex, endIndex - startIndex);
					}
				}

				// The DataUntil value is stored in DataTo; 10 is the length of DataUntil=.
				startIndex = cgi.IndexOf("DataUntil=");
				if (startIndex != -1)
				{
					startIndex = startIndex + 10;
					endIndex = cgi.IndexOf("\r\n", startIndex);
					if (endIndex == -1)
					{
						request.DataTo = cgi.Substring(startIndex);
					}
					else
					{
						request.DataTo = cgi.Substring(startIndex, endIndex - startIndex);
					}
				}
			}
			return request;
		}
	}

	/// <summary>
	/// Extracts the SearchToken value from the reply. A missing key leaves the token as cleared.
	/// </summary>
	public class FindRecordingSeqRetAnalyzer : ICgiRetAnalyzer
	{
		public object Analyze(string cgi, HttpStatusCode statusCode, bool authenticationErr)
		{
			FindRecSeqInfoCommon request = new FindRecSeqInfoCommon();
			request.FindRecSeqInfoDataClear();
			APLog.Print(APLog.Category.Common, APLog.LogLevel.Debug, "FindRecordingSeqRetAnalyzer.Analyze()");
			request.StatusCode = statusCode;

			if (HttpStatusCode.OK == statusCode && !string.IsNullOrEmpty(cgi))
			{
				int startIndex = cgi.IndexOf("SearchToken=");
				int endIndex = 0; 
				if (startIndex != -1)
				{
					// 12 is the length of SearchToken=, so the value starts right after the equals
					// sign.
					startIndex = startIndex + 12;
					endIndex = cgi.IndexOf("\r\n", startIndex);
					if (endIndex == -1)
					{
						request.SearchToken = cgi.Substring(startIndex);
					}
					else
					{
						request.SearchToken = cgi.Substring(startIndex, endIndex - startIndex);
					}
				}
			}
			return request;
		}
	}

	/// <summary>
	/// Decodes the HTTP body as an image and returns the Bitmap, or null when the status is not OK
	/// or decoding fails.
	/// </summary>
	class GetImageCgiRetAnalyzer : ICgiDlRetAnalyzer
	{
		public object Analyze(string cgi, byte[] aryHttpBody, HttpStatusCode statusCode, bool authenticationErr)
		{
			APLog.Print(APLog.Category.Common, APLog.LogLevel.Debug, "GetImageCgiRetAnalyzer.Analyze()");
			Bitmap image = null;

			if (HttpStatusCode.OK == statusCode)
			{
				MemoryStream streamBuffer = null;
				try
				{
					// A null body makes the MemoryStream constructor throw, which is logged and
					// yields null.
					streamBuffer = new MemoryStream(aryHttpBody);
					image = new Bitmap(streamBuffer);
				}
				catch (Exception e)
				{
					APLog.Print(APLog.Category.Common, APLog.LogLevel.Debug, "GetImageCgiRetAnalyzer.Analyze() ★Exception ex=" + e.Message);
				}
				finally
				{
					// ストリームから作成したBitmapは使用中ストリームを開いたままにする必要があるため, 作成できなかった場合のみ閉じる
					if (streamBuffer != null && image == null)
					{
						streamBuffer.Close();
						streamBuffer = null;
					}
				}
			}
			return image;
		}
	}

	/// <summary>
	/// Returns the text between the first pair of double quotes that follows the first sSdImgFnName
	/// in the reply, or null. For sSdImgFnName = "a/b.mp4" it returns a/b.mp4.
	/// </summary>
	internal class GetMp4FileNameRetAnalyzer : ICgiRetAnalyzer
	{
		public object Analyze(string cgi, HttpStatusCode statusCode, bool authenticationErr)
		{
			APLog.Print(APLog.Category.Common, APLog.LogLevel.Debug, "GetFileIDRetAnalyzer.Analyze()");
			string strMp4Path = null;
			if (HttpStatusCode.OK == statusCode && !string.IsNullOrEmpty(cgi))
			{
				try
				{
					int iVal = cgi.IndexOf("sSdImgFnName");
					// If the marker is absent, IndexOf gives -1 and Substring throws. The same
					// happens when no closing quote follows. In both cases the catch leaves the
					// result null.
					string strVal = cgi.Substring(iVal);
					int quoteStart = strVal.IndexOf('\"');
					int pathLength = strVal.Substring(quoteStart + 1).IndexOf('\"');
					strMp4Path = strVal.Substring(quoteStart + 1, pathLength);
				}
				catch (Exception)
				{
					APLog.Print(APLog.Category.Common, APLog.LogLevel.Debug, "GetFileIDRetAnalyzer.Analyze() Error");
				}
			}
			return strMp4Path;
		}
	}	
	/// <summary>
	/// Collects the StartFile and EndFile values from the CRLF-separated lines in the order they
	/// appear. The scan stops at the first empty piece.
	/// </summary>
	internal class GetFileIDRetAnalyzer : ICgiRetAnalyzer
	{
		public object Analyze(string cgi, HttpStatusCode statusCode, bool authenticationErr)
		{
			APLog.Print(APLog.Category.Common, APLog.LogLevel.Debug, "GetFileIDRetAnalyzer.Analyze()");
			Collection<string> collection = new Collection<string>();
			if (HttpStatusCode.OK == statusCode && !string.IsNullOrEmpty(cgi))
			{
				try
				{
					string strStartFileID = "";
					string strEndFileID = "";
					foreach (var item in cgi.Replace("\r\n", ",").Split(','))
					{
						if (string.IsNullOrEmpty(item)) break;
						if (item.Contains("StartFile="))
						{
							strStartFileID = item.Replace("StartFile=", "");
							collection.Add(strStartFileID);
						}
						if (item.Contains("EndFile="))
						{
							strEndFileID = item.Replace("EndFile=", "");
							collection.Add(strEndFileID);
						}
					}
				}
				catch (Exception)
				{
					APLog.Print(APLog.Category.Common, APLog.LogLevel.Debug, "GetFileIDRetAnalyzer.Analyze() Error");
					// On an exception the collection is emptied, so no partial list is returned.
					collection.Clear();
				}
			}
			return collection;
		}
	}

	/// <summary>
	/// Reads an MP4 file list. An ErrorNo key means failure; otherwise Mp4fileNum gives the number
	/// of entry lines, each read as name, time and event type separated by commas.
	/// </summary>
	public class GetMp4ListRetAnalyzer : ICgiRetAnalyzer
	{
		public object Analyze(string cgi, HttpStatusCode statusCode, bool authenticationErr)
		{
			GetMp4ListInfoCommon request = new GetMp4ListInfoCommon();
			request.GetMp4ListInfoDataClear();
			APLog.Print(APLog.Category.Common, APLog.LogLevel.Debug, "GetMp4ListRetAnalyzer.Analyze()");

			if (HttpStatusCode.OK == statusCode && !string.IsNullOrEmpty(cgi))
			{
				int nStartIndex = 0;
				int nEndIndex = 0;

				string value = "";
				int iStreamCount = 0;
				int iErrorNo = 0;
				try
				{
					bool ret = true;
					// When ErrorNo is present, its number is kept and no list is read. The result
					// is cleared and Error is set below.
					if (getResultValue(cgi, "ErrorNo", ref value))
					{
						iErrorNo = int.Parse(value);
						ret = false;
					}
					else
                    {
						if (getResultValue(cgi, "Mp4fileNum", ref value))
						{
							iStreamCount = int.Parse(value);
							request.StreamNum = iStreamCount;
						}
						else
						{
							// Without Mp4fileNum the count stays 0, so no entries are read and the
							// result is cleared with Error 0.
							ret = false;
						}

						string strFileTime = "";
						string strFileEventType = "";
						string strFileChannel = "";
						string strFileName = "";
						string strLinkKind = "";
						for (int index = 0; index < iStreamCount; index++)
						{
							// Entries are read line by line from nStartIndex, which starts at 0
							// and skips the 2-character CRLF after each line. A line without a
							// following CRLF, or with fewer than two commas, throws, and the catch
							// clears the result.
							nEndIndex = cgi.IndexOf("\r\n", nStartIndex);
							string strFileInfo = cgi.Substring(nStartIndex, nEndIndex - nStartIndex);
							int iPosSt = 0;
							int iPosEd = 0;
							iPosEd = strFileInfo.IndexOf(",", iPosSt);
							strFileName = strFileInfo.Substring(0, iPosEd);
							iPosSt = iPosEd + 1;
							iPosEd = strFileInfo.IndexOf(",", iPosSt);
							strFileTime = strFileInfo.Substring(iPosSt, iPosEd - iPosSt);
							// The first entry's time becomes EarliestRecording and the last
							// entry's time becomes LatestRecording, so the reply's line order
							// decides both.
							if (index == 0)
                            {
								request.EarliestRecording = strFileTime;
                            }
							if (index == iStreamCount - 1)
                            {
								request.LatestRecording = strFileTime;
							}
							iPosSt = iPosEd + 1;
							iPosEd = strFileInfo.Length;
							strFileEventType = strFileInfo.Substring(iPosSt, iPosEd - iPosSt);
							// The link kind is the single character just before the last dot of
							// the file name; for abc_N.mp4 it is N. A name with no dot, or with
							// the dot first, throws.
							iPosEd = strFileName.LastIndexOf(".");
							strLinkKind = strFileName.Substring(iPosEd - 1, 1);
							nStartIndex = nEndIndex + 2;

							// strFileChannel is never assigned and is passed empty.
							ret = request.AddRecord(strFileTime, strFileEventType, strFileChannel, strFileName, strLinkKind);
						}
					}

					if (!ret)
					{
						request.GetMp4ListInfoDataClear();
						// Error carries the ErrorNo value, or 0 when the failure came from a
						// missing count or from AddRecord.
						request.Error = iErrorNo;
					}
				}
				catch (Exception)
				{
					request.GetMp4ListInfoDataClear();
				}
			}
			return request;
		}

		/// <summary>
		/// Same lookup as in the search-results analyzer: the first key= anywhere, with the value
		/// running to the next CRLF or the end.
		/// </summary>
		private bool getResultValue(string src, string key, ref string value)
		{
			bool ret = false;

			int startIndex = 0;
			int endIndex = 0;
			string strKey = key + "=";
			string strEndPoint = "\r\n";
			startIndex = src.IndexOf(strKey);
			if (startIndex != -1)
			{
				startIndex = startIndex + strKey.Length;
				endIndex = src.IndexOf(strEndPoint, startIndex);
				if (endIndex == -1)
				{
					value = src.Substring(startIndex);
				}
				else
				{
					value = src.Substring(startIndex, endIndex - startIndex);
				}
				ret = true;
			}
			return ret;
		}
	}

	/// <summary>
	/// Wraps a downloaded MP4 body in an SDDlData that holds exactly one SDDlItem, whatever the
	/// status.
	/// </summary>
	public class GetMp4FileRetAnalyzer : ICgiDlRetAnalyzer
	{
		public object Analyze(string cgi, byte[] httpBody, HttpStatusCode statusCode, bool authenticationErr)
		{
			CatalogInfoCallCgiResult result = CatalogInfoCallCgiResult.ServerError;
			Collection<SDDlItem> sdDlItemCol = null;
			int iErrorNo = 0;

			// On OK the result is Ok, and an ErrorNo value, if present, is passed along. int.Parse
			// is not guarded here, so a non-numeric ErrorNo throws out of Analyze.
			if (statusCode == HttpStatusCode.OK)
			{
				string value = "";
				if (!string.IsNullOrEmpty(cgi) && getResultValue(cgi, "ErrorNo", ref value))
				{
					iErrorNo = int.Parse(value);
				}

				sdDlItemCol = new Collection<SDDlItem>();
				SDDlItem sdDlItem = new SDDlItem(httpBody);
				sdDlItemCol.Add(sdDlItem);
				result = CatalogInfoCallCgiResult.Ok;
			}
			// NoContent still yields an item built from the body, but the result stays
			// ServerError.
			if (statusCode == HttpStatusCode.NoContent)
			{
				sdDlItemCol = new Collection<SDDlItem>();
				SDDlItem sdDlItem = new SDDlItem(httpBody);
				sdDlItemCol.Add(sdDlItem);
			}
			// Any other status gets one item built with a null body, so callers always find one
			// item.
			if (sdDlItemCol == null)
			{
				sdDlItemCol = new Collection<SDDlItem>();
				SDDlItem sdDlItem = new SDDlItem(null);
				sdDlItemCol.Add(sdDlItem);
			}
			return new SDDlData(result, sdDlItemCol, iErrorNo);
		}

		private bool getResultValue(string src, string key, ref string value)
		{
			bool ret = false;

			int startIndex = 0;
			int endIndex = 0;
			string strKey = key + "=";
			string strEndPoint = "\r\n";
			startIndex = src.IndexOf(strKey);
			if (startIndex != -1)
			{
				startIndex = startIndex + strKey.Length;
				endIndex = src.IndexOf(strEndPoint, startIndex);
				if (endIndex == -1)
				{
					value = src.Substring(startIndex);
				}
				else
				{
					value = src.Substring(startIndex, endIndex - startIndex);
				}
				ret = true;
			}
			return ret;
		}
	}
}
