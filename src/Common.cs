/*
 * Fetches a web page with its cookies and returns the body as text, followed by a separator line
 * and one name=value line per cookie. GetPage sends the given cookies, reads the body as
 * ISO-8859-1, and stores the raw body and the resulting cookies in Source. Network and IO failures
 * retry the same call recursively, with the shared _countRetry limiting the attempts, while other
 * errors return the message text at once.
 */
using System;
using System.Text;
using System.Net;
using System.IO;

namespace RegexTester
{
    public class Common
    {
        /// <summary>
        /// Counts consecutive network or IO failures across the recursive retries. Failures seen at
        /// counts 0, 1 and 2 each retry, so a URL is requested at most four times. It returns to 0
        /// whenever a call ends without retrying.
        /// </summary>
        int _countRetry = 0;
        /// <summary>
        /// Holds the body and cookies from the last successful fetch; failures and an empty URL
        /// leave it as it was.
        /// </summary>
        object[] _source;

        public object[] Source
        {
            get { return _source; }
        }

        public string GetPage(string Url, CookieCollection cookieCollection)
        {
            string RetorHtml = "";

            if (Url != "")
            {
                bool tryAgain = false;
                HttpWebRequest hwr = null;
                HttpWebResponse response = null;
                StreamReader reader = null;
                Stream stream = null;
                try
                {
                    hwr = (HttpWebRequest)WebRequest.Create(Url);
                    if (cookieCollection == null || cookieCollection.Count == 0)
                    {
                        hwr.CookieContainer = new CookieContainer();
                    }
                    else
                    {
                        hwr.CookieContainer = new CookieContainer();
                        hwr.CookieContainer.Add(cookieCollection);
                    }

                    response = (HttpWebResponse)hwr.GetResponse();
                    // The container holds the cookies that were sent plus those the server set, so
                    // the collection gets both.
                    response.Cookies = hwr.CookieContainer.GetCookies(hwr.RequestUri);
                    cookieCollection = response.Cookies;

                    stream = response.GetResponseStream();
                    Encoding encode = Encoding.GetEncoding("ISO-8859-1");
                    reader = new StreamReader(stream, encode);
                    RetorHtml = reader.ReadToEnd();

                    // Filled before the separator and cookie lines are appended, so Source[0] is
                    // the body alone.
                    _source = new object[2];
                    _source[0] = RetorHtml;
                    _source[1] = cookieCollection;

                    RetorHtml += "************************************************" + Environment.NewLine; 

                    foreach (Cookie cook in response.Cookies)
                    {
                        RetorHtml += cook.Name + "=" + cook.Value + Environment.NewLine; 
                    }
                }
                catch (WebException we)
                {
                    //Se tiver relacionado a internet tenta novamente
                    if (_countRetry < 3) tryAgain = true;
                    _countRetry += 1;
                    RetorHtml = we.Message + "\r\n" + we.InnerException;
                }
                catch (IOException ie)
                {
                    if (_countRetry < 3) tryAgain = true;
                    _countRetry += 1;
                    RetorHtml = ie.Message + "\r\n" + ie.InnerException;
                }
                catch (Exception e)
                {
                    RetorHtml = e.Message + "\r\n" + e.InnerException;
                }
                finally
                {
                    if (response != null) response.Close();
                    hwr = null;
                    if (reader != null)
                    {
                        reader.Close();
                        reader.Dispose();
                    }
                    if (stream != null)
                    {
                        stream.Close();
                        stream.Dispose();
                    }
                }

                // The retry sends the cookies the caller passed in, because a failed attempt never
                // replaces them.
                if (tryAgain) RetorHtml = GetPage(Url, cookieCollection);
                else _countRetry = 0;
            }
            else
            {
                RetorHtml = "";
            }
           
            return RetorHtml;
        }
    }
}
