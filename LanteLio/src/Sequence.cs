/*
 * Hands out unique numbers per table from a Sequences row holding the next value and its
 * increment. getNextValue reads both values through readNextValue on a separate connection, then
 * updates the row only if NextValue is still what was read. If another caller advanced it first,
 * the update hits no rows and the read and update repeat. The value returned is the one before the
 * increment.
 */
using System;
using System.Data.OleDb;

namespace LanteLio
{
	public class Sequence
	{
		public Sequence()
		{
		}
		
		//-------------------------------------------------------------------------
		private static int readNextValue(string sequenceName, ref int increment)
		{
			// Returns -1 and leaves increment unchanged when no row matches the name; a null name
			// is queried as an empty string.
			int nextValue = -1;
			OleDbConnection mConnection;

			//Get new Connection
			mConnection = DBCommands.newConnection();
			mConnection.Open();
			
			//Read the current nextValue and Increment
			OleDbCommand mCmd = new OleDbCommand("SELECT NextValue, Increment FROM Sequences WHERE TableName = ?", mConnection);
			mCmd.Parameters.Add("TableName", OleDbType.VarChar).Value = sequenceName ?? "";
			OleDbDataReader mReader = mCmd.ExecuteReader();
			if (mReader.Read())
			{
				nextValue = mReader.GetInt32(0);
				increment = mReader.GetInt32(1);
			}
			mReader.Close();
			mConnection.Close();
			return nextValue;
		}
		
		//-------------------------------------------------------------------------
		public static int getNextValue(string sequenceName)
		{
			// With NextValue 10 and Increment 1 this returns 10 and leaves 11 in the row.
			int nextValue = -1; 
			int newNextValue = -1;
			int increment = -1;
			OleDbConnection mConnection;
			OleDbCommand mCmd;

			//Get the nextValue and Create the result
			mConnection = DBCommands.newConnection();
			int updatedRows = 0;
			do
			{
				nextValue = readNextValue(sequenceName, ref increment);
				newNextValue = nextValue + increment;

				//Update the next Value
				mConnection.Open();
				// Matching the old NextValue in the WHERE clause makes the update conditional:
				// zero rows updated means the value changed since it was read, and the loop reads
				// again. An unknown name gives -1, updates nothing and ends the loop through the
				// -1 test.
				mCmd = new OleDbCommand("UPDATE Sequences SET NextValue = "+newNextValue.ToString()+" WHERE TableName=? AND NextValue="+nextValue.ToString(), mConnection);
				mCmd.Parameters.Add("TableName", OleDbType.VarChar).Value = sequenceName ?? "";
				updatedRows = mCmd.ExecuteNonQuery();
				mConnection.Close();
			} while (updatedRows == 0 && nextValue != -1);

			//Report an error if no nextValue has been found
			if (nextValue == -1)
				throw new Exception("Unknown Sequence "+sequenceName);
			
			return nextValue;
		}
		
	}
}
