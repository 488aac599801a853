/*
 * Plain record for one currency row; initialise marks an unloaded instance with id -1, empty
 * strings and a default Number of 710.
 */
using System;
using System.Data.OleDb;

namespace LanteLio
{
    [Serializable()]
    public class Currency
    {
        public int CurrencyCodeID;
        public string Name;
        public string Code;
        public int Number;
        public string Symbol;

        public Currency() { initialise(); }
        public void initialise()
        {
            CurrencyCodeID = -1;
            Name = "";
            Code = "";
            Number = 710;
            Symbol = "";
        }
    }
}
