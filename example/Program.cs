/*
 * Prints Common.GetPage output for the first argument's URL, sending each later argument as a
 * cookie.
 */
using System;
using System.Net;

namespace RegexTester
{
    // Usage: example URL [name=value ...]
    class Program
    {
        static void Main(string[] args)
        {
            CookieCollection cookies = new CookieCollection();
            for (int i = 1; i < args.Length; i++)
            {
                // A count of two keeps later '=' signs in the value: "a=b=c" gives name a and
                // value "b=c".
                string[] pair = args[i].Split('=', 2);
                cookies.Add(new Cookie(pair[0], pair[1], "/", new Uri(args[0]).Host));
            }
            Console.Write(new Common().GetPage(args[0], cookies));
        }
    }
}
