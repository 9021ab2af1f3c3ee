/*
 * Sweeps host numbers 1 to 254 of a subnet, turning each address into a MAC name through ArpClient
 * and adding mappings to the NameDatabase. InitializePayload picks the next address,
 * ProcessPayload resolves it, and FinalizePayload records it. _SyncIp and _SyncMac carry the state
 * between these steps. InitializePayload and PayloadError clear _SyncMac, so FinalizePayload
 * records nothing without a resolved name.
 */
using System;
using System.Text;
using Bradeto;

namespace MacNs
{
    public class IpToMacScanner : PayloadComputingModule
    {
        private int _Ip;
        private string _Subnet;

        private NameDatabase _Database;
        private MacToNameConverter _Converter;
        private MacFilter _Filter;

        public IpToMacScanner(NameDatabase aDatabase, MacToNameConverter aConverter, MacFilter aFilter)
        {
            Asynchronous = true;
            _Database = aDatabase;
            _Converter = aConverter;
            _Filter = aFilter;
        }

        public string Subnet 
        { 
            get { return _Subnet; } 
            set 
            { 
                _Subnet = value; 
                _Ip = 0;
                Delay = 1.Seconds();
                FastReschedule = true;
            }
        }

        string _SyncMac;
        string _SyncIp;

        protected override bool InitializePayload()
        {
            if (string.IsNullOrEmpty(_Subnet)) return false;

            _Ip++;
            if (_Ip < 1 || _Ip > 254)
            {
                Delay = 5.Seconds();
                _Ip = 1;
                FastReschedule = false;
            }
            _SyncIp = _Subnet + _Ip;
            _SyncMac = null;
            return true;
        }

        protected override void ProcessPayload()
        {
            _SyncMac = ArpClient.IpToMacName(_SyncIp);
        }

        protected override void PayloadError(Exception e)
        {
            _SyncMac = null;
        }

        protected override void FinalizePayload()
        {
            if (string.IsNullOrEmpty(_SyncIp) || string.IsNullOrEmpty(_SyncMac))
                return;

            var lMappedGroup = _Converter.Convert(_SyncMac);
            // Adds the group name only when Convert changed the MAC name, and adds the raw name
            // when the filter accepts it; both can apply.
            if (lMappedGroup != _SyncMac)
            {
                _Database.AddMapping(_SyncIp, lMappedGroup);
            }
            if (_Filter.Accepts(_SyncMac))
            {
                _Database.AddMapping(_SyncIp, _SyncMac);
            }
        }

        public override string ArgumentsText
        {
            get { return _Subnet + "*"; }
        }

    }
}
