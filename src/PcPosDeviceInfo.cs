/*
 * Describes one PC-POS device as a COM-visible object copied from a core device record, and
 * compares instances field by field with a matching hash. The merchant name goes through
 * NormalizeString both when it is set and when it is read, which replaces certain character
 * sequences with plain punctuation. A null or empty name becomes an empty string.
 */
using System;
using System.Runtime.InteropServices;
using PcPosActivex.Interfaces;

namespace PcPosActivex
{
    [ComVisible(true)]
    [Guid("693E7FEF-F991-4572-937E-4C49A4A6F6A1")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("PcPosActivex.PcPosDeviceInfo")]
    public class PcPosDeviceInfo : IPcPosDeviceInfo
    {
        #region Fields

        /// <summary>
        /// Backing field for MerchantName; it holds the normalized value and is never null once the
        /// setter has run.
        /// </summary>
        string merchantName;

        #endregion

        #region Constructors

        public PcPosDeviceInfo() { }

        public PcPosDeviceInfo(Sadad.PcPos.Core.PosDevice device)
        {
            Header = device.Header;
            MerchantName = device.MerchantName;
            IpAddress = device.IpAddress;
            Port = device.Port;
            TerminalId = device.TerminalId;
            MerchantId = device.MerchantId;
            BrandModel = device.BrandModel;
        }

        #endregion

        #region Public Properties

        public string Header { get; set; }

        public string MerchantName
        {
            // NormalizeString replaces only the first pattern it finds, so normalizing again on
            // read can also replace a second kind of pattern left over from the set.
            get { return NormalizeString(merchantName); }
            set { merchantName = NormalizeString(value); }
        }

        public string IpAddress { get; set; }

        public string Port { get; set; }

        public string TerminalId { get; set; }

        public string MerchantId { get; set; }

        public string BrandModel { get; set; }
        #endregion

        /// <summary>
        /// This is an overload taking a PcPosDeviceInfo, not an override of object.Equals; all
        /// seven string properties must match by ordinal string equality.
        /// </summary>
        public bool Equals(PcPosDeviceInfo other)
        {
            if (Header == other.Header &&
                MerchantName == other.MerchantName &&
                IpAddress == other.IpAddress && Port == other.Port &&
                TerminalId == other.TerminalId &&
                MerchantId == other.MerchantId &&
                BrandModel == other.BrandModel)
                return true;
            return false;
        }

        public override int GetHashCode()
        {
            // Null fields hash as 0 and the seven hashes are XORed, so objects that are equal
            // under Equals get equal hashes.
            var hashHeader = Header == null ? 0 : Header.GetHashCode();
            var hashMrchName = MerchantName == null ? 0 : MerchantName.GetHashCode();
            var hashIpAddr = IpAddress == null ? 0 : IpAddress.GetHashCode();
            var hashPort = Port == null ? 0 : Port.GetHashCode();
            var hashTrmId = TerminalId == null ? 0 : TerminalId.GetHashCode();
            var hashMrchId = MerchantId == null ? 0 : MerchantId.GetHashCode();
            var hashBrandMdl = BrandModel == null ? 0 : BrandModel.GetHashCode();
            return hashHeader ^ hashMrchName ^ hashIpAddr ^ hashPort ^ hashTrmId ^ hashMrchId ^ hashBrandMdl;
        }

        #region Private Methods

        /// <summary>
        /// Checks four patterns in a fixed order, replaces every occurrence of the first one
        /// present and returns at once; a string with none of them is returned unchanged.
        /// </summary>
        string NormalizeString(string pInput)
        {
            if (string.IsNullOrEmpty(pInput)) return string.Empty;
            if (pInput.Contains(" 2\u001Fه"))
                return pInput.Replace(" 2\u001Fه", " \" ");
            if (pInput.Contains(" 7\u001Fه"))
                return pInput.Replace(" 7\u001Fه", " ' ");
            if (pInput.Contains(" =\u001Fه"))
                return pInput.Replace(" =\u001Fه", " - ");
            if (pInput.Contains(" 1\u001Fه"))
                return pInput.Replace(" 1\u001Fه", " ! ");
            return pInput;
        }

        #endregion
    }
}
