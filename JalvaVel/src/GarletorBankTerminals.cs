/*
 * Keeps a shared registry of bank terminal descriptions in a static array that starts as null and
 * grows by one slot each time a terminal is added.
 */
using System;

namespace JalvaVel
{
    public class GarletorBankTerminals
    {
        public static BankTerminalInfo[] mBankTerminals = null;

        public enum BankswitchType
        {
            /// <summary>
            /// Zero is the default, so a BankTerminalInfo whose type is never set reads as Unknown.
            /// </summary>
            Unknown = 0,
            ePay,
            VCS,
            PayNow,
            PayGate,
            Bidvest
        };

        public struct BankTerminalInfo
        {
            public String mTermName;
            public String mTermID;
            public BankswitchType mTermType;
            public int mPort;
            public String mTermURL;
        };

        public static void addBankTerminal(BankTerminalInfo term)
        {

            if (mBankTerminals == null)
            {
                mBankTerminals = new BankTerminalInfo[1];
                mBankTerminals[0] = term;
            }
            else
            {
                // Builds a copy one slot longer and puts the new terminal last; for example, two
                // entries give length three with the term at index two. Duplicates are kept.
                BankTerminalInfo[] aux = new BankTerminalInfo[mBankTerminals.Length + 1];
                for(int i = 0; i < mBankTerminals.Length; i++){
                    aux[i] = mBankTerminals[i];
                }
                aux[mBankTerminals.Length] = term;

                mBankTerminals = aux;

            }
        }
    }

}
