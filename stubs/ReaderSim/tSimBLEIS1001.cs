// ReaderSim: stand-in of a BLE Data Logger with an IS1001 reader attached (not the maker's
// firmware). The logger is tSimBLELogger; behind its direct channel is the IS1001 of tSimIS1001,
// which goes on by itself while the channel is closed but is heard only while it is open.
namespace ReaderSim
{
    public class tSimBLEIS1001 : tSimBLELogger
    {
        private readonly tSimIS1001 AttachedReader = new tSimIS1001(tSimIS1001.tModel.IS1001);

        public tSimBLEIS1001() : base(0) { }

        protected override byte AttachedReaderID => AttachedReader.ReaderID;

        public override void OnTick()
        {
            base.OnTick();
            AttachedReader.Output = F_DirectChannelOpen ? Output : null;
            AttachedReader.OnTick();
        }

        protected override void OnDirectByte(byte AByte)
        {
            AttachedReader.Output = Output;
            AttachedReader.OnByte(AByte);
        }
    }
}
