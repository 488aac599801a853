using System;
using LanteLio.PMS2EMAIL;

namespace BelraBex
{
    /// <summary>
    /// The server's e-mail service: one client of the PMS2EMAIL web service, signed in with the
    /// service's header like the other parts do.
    /// </summary>
    public static class PMS2EMAIL
    {
        private static LanteLio.PMS2EMAIL.PMS2EMAIL mPMS2EMAIL = null;

        private static LanteLio.PMS2EMAIL.PMS2EMAIL Service
        {
            get
            {
                if (mPMS2EMAIL == null)
                {
                    mPMS2EMAIL = new LanteLio.PMS2EMAIL.PMS2EMAIL();
                    AuthenticationHeader lHeader = new AuthenticationHeader();
                    lHeader.UserID = 1234;
                    lHeader.Password = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("1234"));
                    mPMS2EMAIL.AuthenticationHeaderValue = lHeader;
                }
                return mPMS2EMAIL;
            }
        }

        public static SendResponse SendEmail(MailAttributes pMailAttributes)
        {
            return Service.SendEmail(pMailAttributes);
        }
    }
}
