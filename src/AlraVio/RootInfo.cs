/*
 * Holds a cell's root settings and packs them into single integers, one byte per field.
 */
namespace AlraVio
{
    public struct RootInfo
    {
        public DrawRootBits level;            //[ 1 ]
        public short        roTop;            //[ 2 ]
        public short        roBottom;         //[ 2 ]
        public short        rootBase;         //[ 2 ]
        public CalcRootFlagSet  calcFlags;              //[ 1 ]
        public DrawRootFlagSet  drawFlags;              //[ 1 ]
        public ExtendFlagSet    reserveFlags;           //[ 1 ]
        public ExtendFlagSet    extendFlags;

        /// <summary>
        /// Packs one byte per field, lowest first, from level in bits 0–7 up to extendFlags in bits
        /// 56–63. Only the low 8 bits of each short survive, so roTop = 3 gives 0x300 and roTop =
        /// 259 gives the same.
        /// </summary>
        public ulong long64
        {
            get { 
                return (byte)level | 
                       ((ulong)roTop     & 0xFF) << 8  |
                       ((ulong)roBottom  & 0xFF) << 16 |
                       ((ulong)rootBase  & 0xFF) << 24 |
                       ((ulong)calcFlags & 0xFF) << 32 |
                       ((ulong)drawFlags & 0xFF) << 40 |
                       ((ulong)reserveFlags & 0xFF) << 48 |
                       ((ulong)extendFlags & 0xFF) << 56;
            }
        }

        /// <summary>
        /// Gives the low four bytes of long64: level, roTop, roBottom and rootBase only.
        /// </summary>
        public ulong lowDblWord
        {
            get
            {
                return
                       (byte)level |
                       ((ulong)roTop & 0xFF) << 8 |
                       ((ulong)roBottom & 0xFF) << 16 |
                       ((ulong)rootBase & 0xFF) << 24;
            }
        }
    }
}
