/*
 * Kinds of booking account; only TravelAgent and TourOperator have explicit values.
 */
using System.Data.SqlClient;

namespace LANREVO
{
    public enum AccountType
    {
        TravelAgent=0,
        TourOperator=1,
        IntTourOperator,
        CorporateCompany,
        InternetChannelOrWebsitePortal,
    }

}
