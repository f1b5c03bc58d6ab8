// Stands in for NCMB (NIFCLOUD mobile backend): NCMBException, the error a callback receives.
// The in-memory store never fails, so callbacks always get null.
using System;

namespace NCMB
{
	public class NCMBException : Exception
	{
		public NCMBException(string message) : base(message) { }
	}
}
