/*
 * Holds a PMC's serial, firmware, software and status as four strings, each a plain read-write
 * property with no checks, so each starts as null until set.
 */
namespace BriviVia
{
    class PMCInfo
    {
        private string _Serial;
        private string _Firmware;
        private string _Software;
        private string _Status;


        public string Serial { get => _Serial; set => _Serial = value; }
        public string Firmware { get => _Firmware; set => _Firmware = value; }
        public string Software { get => _Software; set => _Software = value; }
        public string Status { get => _Status; set => _Status = value; }
    }
}
