/*
 * Checks the TcpUtil hex helpers with fixed inputs, so each expected string pins the exact format,
 * letter case and padding.
 */
using DwsPlc.def;

namespace DwsPlc.Tests
{
    public class TcpUtilTests
    {
        [Fact]
        public void HexStringToBytesAndBack()
        {
            // Spaces are dropped, and an odd digit count leaves the last digit alone: "A B C"
            // gives AB, then 0C.
            Assert.Equal(new byte[] { 0xAB, 0x0C }, TcpUtil.HexStrTobyte("A B C"));
            Assert.Equal("01 FF", TcpUtil.byteToHexStr(TcpUtil.HexStrTobyte("01ff"), 2));
        }

        [Fact]
        public void ReverseDataPadsToEightAndReverseData2DoesNot()
        {
            Assert.Equal("00000021", TcpUtil.ReverseData("12"));
            Assert.Equal("21", TcpUtil.ReverseData2("12"));
        }

        [Fact]
        public void CheckHexStrFindsErrorReplies()
        {
            // In a Modbus exception reply the function byte 0x83 is 0x03 with its high bit set,
            // followed by exception code 02, which gives "03_02". A normal reply gives true with
            // an empty code.
            Assert.False(TcpUtil.checkHexStr("00 01 00 00 00 03 01 83 02", out String errCode));
            Assert.Equal("03_02", errCode);
            Assert.True(TcpUtil.checkHexStr("00 01 00 00 00 05 01 03 02 00 07", out errCode));
            Assert.Equal("", errCode);
        }

        [Fact]
        public void GetHexStrCutsAndPads()
        {
            // 300 is 0x12c, and a width of 2 keeps only the low digits, 2c, in lower case. A width
            // of 4 pads 10 to 000a.
            Assert.Equal("2c", TcpUtil.getHexStr(300, 2));
            Assert.Equal("2c", TcpUtil.getHexStr("300", 2));
            Assert.Equal("000a", TcpUtil.getHexStr(10, 4));
            Assert.Equal("", TcpUtil.getHexStr("", 2));
        }

        [Fact]
        public void HexToIntAndHexToIntStr()
        {
            Assert.Equal(255, TcpUtil.HexToInt("FF"));
            // 0xFF is 255, which is 11111111 in binary.
            Assert.Equal("11111111", TcpUtil.HexToIntStr("FF", 2));
        }
    }
}
