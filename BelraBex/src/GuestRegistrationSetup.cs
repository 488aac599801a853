/*
 * Fetches a venue's guest registration setup from the guest API as a binary-serialized buffer and
 * rebuilds it into RegistrationSetupInfo, and sends an edited setup back the same way.
 * Constructing an instance reads the active venue from the cache and loads at once.
 * RegistrationSetupInfo stays null when the host can't be reached, the download reports failure,
 * or deserialization throws. Saving is static and needs no instance.
 */
using Newtonsoft.Json;
using System;

namespace BelraBex
{
	#region public class GuestRegistrationSetup : 

	public class GuestRegistrationSetup
	{
		#region Variables

		public LANREVO.GuestRegistrationSetup RegistrationSetupInfo;
		private SdlVenueInfo mActiveVenue;

		#endregion

		#region Constructors and Deconstructors

		public GuestRegistrationSetup()
		{
			RegistrationSetupInfo = null;
			// The venue must be set before loadSetupInfo runs, because its VenueID selects what is
			// downloaded.
			mActiveVenue = SdlCache.ActiveVenueFromDB;
			loadSetupInfo();
		}

		#endregion

		#region Internal Methods

		private void loadSetupInfo()
		{
			try
			{
				// An unreachable host returns quietly with nothing logged, unlike the exception
				// path.
				if (!SBase.Utils.CanConnectToHost(SdlCache.GuestAPI.Url))
				{
					return;
				}

				byte[] mSetupInfo = null;
				if (SdlCache.GuestAPI.DownloadGuestRegistrationSetupInfo(mActiveVenue.VenueID, out mSetupInfo))
				{
					System.IO.MemoryStream lMemoryStream = new System.IO.MemoryStream(mSetupInfo);
					System.Runtime.Serialization.Formatters.Binary.BinaryFormatter lBinaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
					// The binder is set before Deserialize so that type lookup during
					// deserialization goes through it.
					lBinaryFormatter.Binder = new LanteLio.ServiceBufferBinder();
					RegistrationSetupInfo = (LANREVO.GuestRegistrationSetup)lBinaryFormatter.Deserialize(lMemoryStream);
					lMemoryStream.Close();
				}
			}
			catch (Exception lEx)
			{
				RegistrationSetupInfo = null;
				SBase.Utils.WriteLog("Could not Download Guest Registration Setup Info !", SBase.Utils.LogType.File);
				SBase.Utils.WriteLog(lEx, SBase.Utils.LogType.File);
			}
		}

		#endregion

		#region Exposed Methods

		public static bool SaveSetupInfo(LANREVO.GuestRegistrationSetup pRegistrationSetupInfo)
		{
			if (pRegistrationSetupInfo == null)
			{
				return false;
			}

			// A setup with no fields is refused before any connection check or serialization.
			if (pRegistrationSetupInfo.Fields == null || pRegistrationSetupInfo.Fields.Count <= 0)
			{
				return false;
			}

			try
			{
				if (!SBase.Utils.CanConnectToHost(SdlCache.GuestAPI.Url))
				{
					return false;
				}

				System.IO.MemoryStream lMemoryStream = new System.IO.MemoryStream();
				System.Runtime.Serialization.Formatters.Binary.BinaryFormatter lBinaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
				lBinaryFormatter.Serialize(lMemoryStream, pRegistrationSetupInfo);
				lMemoryStream.Close();

				// MemoryStream.ToArray still returns the written bytes after Close.
				byte[] lBytes = lMemoryStream.ToArray();
				if (!SdlCache.GuestAPI.SaveGuestRegistrationSetupInfo(lBytes))
				{
					return false;
				}
			}
			catch (Exception lEx)
			{
				pRegistrationSetupInfo = null;
				SBase.Utils.WriteLog("Could not Save Guest Registration Setup Info !", SBase.Utils.LogType.File);
				SBase.Utils.WriteLog(lEx, SBase.Utils.LogType.File);
				return false;
			}

			// Reached only when the API accepted the bytes.
			return true;
		}

		#endregion
	}

	#endregion
}
