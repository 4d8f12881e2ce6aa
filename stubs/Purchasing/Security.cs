// Stand-in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security): a plain stand-in, not
// the real SDK. It holds no store key, so it refuses every receipt; there is no way around the check.
using System;

namespace UnityEngine.Purchasing.Security
{
    /// <summary>Only declared: no receipt is ever accepted here, so none is read.</summary>
    public interface IPurchaseReceipt
    {
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string bundleId)
        {
        }

        /// <summary>Always throws: this stand-in holds no store key, so no receipt signature can be checked.</summary>
        public IPurchaseReceipt[] Validate(string receipt)
        {
            throw new IAPSecurityException("No store key to check the receipt with");
        }
    }

    /// <summary>Generated from the Google Play key in a real project; here it gives no data.</summary>
    public static class GooglePlayTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }

    /// <summary>Generated from Apple's root certificate in a real project; here it gives no data.</summary>
    public static class AppleTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }
}
