using System;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;
using JaldaLin.Validations;
using log4net;

namespace JaldaLin.Application.WebApi
{
    /// <summary>
    /// Provides access to Internet Explorer's cookies.
    /// </summary>
    internal static class CookieHelper
    {
        #region Enums

        private enum CookieState
        {
            CookieStateUnknown,
            CookieStateAccept,
            CookieStatePrompt,
            CookieStateLeash,
            CookieStateDowngrade,
            CookieStateReject,
            CookieStateMax = CookieStateReject
        }

        /// <summary>
        /// Specifies error codes and success codes returned by both managed and unmanaged methods.
        /// </summary>
        private enum ErrorFlags
        {
            Success = 0,
            ErrorNotEnoughMemory = 0x00000008,
            ErrorInsufficientBuffer = 0x0000007a,
            ErrorInvalidParameter = 0x00000057,
            ErrorNoMoreItems = 0x00000103
        }

        private enum InternetCookieFlags
        {
            RegularCookies = 0x00000000,
            InternetCookieHttponly = 0x00002000,
            InternetCookieThirdParty = 0x00020000,
            InternetFlagRestrictedZone = 0x00000010
        }

        #endregion

        #region Imports

        //http://www.pinvoke.net/default.aspx/wininet.internetgetcookieex
        [DllImport("wininet.dll", EntryPoint = "InternetGetCookieEx", SetLastError = true)]
        private static extern bool InternetGetCookieEx(
            string url,
            string cookieName,
            StringBuilder cookieData,
            ref int size,
            int dwFlags,
            IntPtr lpReserved);

        //http://www.pinvoke.net/default.aspx/wininet.InternetGetCookie
        [DllImport("wininet.dll", EntryPoint = "InternetGetCookie", SetLastError = true)]
        private static extern bool InternetGetCookie(string url, string cookieName, StringBuilder cookieData, ref int size);

        [DllImport("wininet.dll", EntryPoint = "InternetSetCookieEx", SetLastError = true)]
        private static extern CookieState InternetSetCookieEx(string url, string cookieName, string cookieData, int dwFlags, IntPtr lpReserved);

        #endregion

        #region Private fields

        private static readonly ILog _log = LogManager.GetLogger(typeof(CookieHelper));

        #endregion

        #region API

        /// <summary>
        /// Reads cookies for the URI from the WinINet store into the container, including HttpOnly
        /// ones, which the plain InternetGetCookie call does not return.
        /// </summary>
        public static void CopyAllCookiesTo(CookieContainer cookieContainer, Uri uri)
        {
            CopyAllCookiesTo(cookieContainer, uri, InternetCookieFlags.InternetCookieHttponly);
        }

        /// <summary>
        /// Writes every cookie the container holds for the URI back into the WinINet store with the
        /// HttpOnly flag, so the browser shares the HTTP client's sign-in.
        /// </summary>
        public static void CopyAllCookiesFrom(CookieContainer cookieContainer, Uri uri)
        {
            CopyAllCookiesFrom(cookieContainer, uri, InternetCookieFlags.InternetCookieHttponly);
        }

        #endregion

        #region Private API


        private static void CopyAllCookiesFrom(CookieContainer cookieContainer, Uri uri, InternetCookieFlags cookieFlags)
        {
            _log.Info("Setting cookies in IE...");

            Requires.NotNull(cookieContainer, "cookieContainer");
            Requires.NotNull(uri, "uri");

            foreach (Cookie c in cookieContainer.GetCookies(uri))
            {
                var res = CookieState.CookieStateUnknown;
                try
                {
                    string cVal = c.Value ?? String.Empty;

                    // WinINet has no delete call, so an expired cookie is written with an expiry
                    // ten days in the past, which makes the store drop it.
                    if (c.Expired)
                    {
                        cVal += String.Format("; Expires = {0}", DateTime.Now.AddDays(-10).ToString("R"));
                    }
                    res = CookieHelper.InternetSetCookieEx(uri.AbsoluteUri, c.Name, cVal, (int)cookieFlags, IntPtr.Zero);
                    // InternetSetCookieEx returns CookieStateUnknown (zero) on failure, and only
                    // then is the last Win32 error meaningful.
                    if (res == CookieState.CookieStateUnknown)
                    {
                        var errCode = (ErrorFlags)Marshal.GetLastWin32Error();

                        throw new InvalidOperationException(string.Format("Attempting to set cookies {0} failed with OS code {1}", cookieFlags, errCode));
                    }
                }
                finally
                {
                    // Logs in finally so that a cookie that caused the throw is still recorded
                    // along with its state.
                    _log.Info(string.Format("Cookie {0} (expired: {1}, state: {2}) requested to be set up in IE.", c.Name, c.Expired, res));
                }
            }
        }

        private static void CopyAllCookiesTo(CookieContainer cookieContainer, Uri uri, InternetCookieFlags cookieFlags)
        {
            _log.Info("Fetching cookies from IE...");

            Requires.NotNull(cookieContainer, "cookieContainer");
            Requires.NotNull(uri, "uri");

            // This function retrieves all the cookies.
            // It first calls with null buffer to get the required buffer size.
            // and then allocates the buffer and calls again.
            int bufferSize = 0;
            StringBuilder sbCookieData = null;
            ErrorFlags err;
            // The first pass runs with a null buffer so WinINet reports the required size in
            // bufferSize; the second pass fills a builder of that size. ErrorNoMoreItems means
            // there are no cookies and is treated as success.
            do
            {
                err = ErrorFlags.Success;

                bool result = cookieFlags == InternetCookieFlags.RegularCookies
                                  ? InternetGetCookie(uri.AbsoluteUri, null, sbCookieData, ref bufferSize)
                                  : InternetGetCookieEx(
                                      uri.AbsoluteUri, null, sbCookieData, ref bufferSize, (int)cookieFlags, IntPtr.Zero);

                if (!result)
                {
                    err = (ErrorFlags)Marshal.GetLastWin32Error();
                    if (err == ErrorFlags.ErrorNoMoreItems)
                    {
                        err = ErrorFlags.Success;
                    }
                }

                // The first pass always allocates, even when the call reported success, so the
                // loop runs at least twice whenever no error is thrown.
                if (sbCookieData == null || err == ErrorFlags.ErrorInsufficientBuffer)
                {
                    err = ErrorFlags.ErrorInsufficientBuffer;

                    // Allocate stringbuilder large enough to hold the cookie
                    sbCookieData = new StringBuilder(bufferSize);
                }
                else if (err == ErrorFlags.Success || err == ErrorFlags.ErrorNoMoreItems)
                {
                    // Here err is Success, so continue jumps to the loop condition and ends the
                    // loop.
                    continue;
                }
                else
                {
                    throw new InvalidOperationException(
                        $"Attempting to retrieve cookies {cookieFlags} failed with OS code {err}");
                }

            } while (err != ErrorFlags.Success);

            if (sbCookieData != null)
            {
                // WinINet returns "a=1; b=2", while CookieContainer.SetCookies expects a
                // Set-Cookie style list separated by commas, so "a=1; b=2" becomes "a=1, b=2".
                cookieContainer.SetCookies(uri, sbCookieData.ToString().Replace(';', ','));
            }
        }

        #endregion
    }
}
