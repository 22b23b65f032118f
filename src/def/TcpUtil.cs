using System;
using System.Linq;
using System.Text;

namespace DwsPlc.def
{
    /// <summary>
    /// TCP HEX数据格式处理
    /// </summary>
    public class TcpUtil
    {
        /// <summary>
        /// 16进制字符串转byte[]
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        public static byte[] HexStrTobyte(string hexString)
        {
            hexString = hexString.Replace(" ", "");
            if ((hexString.Length % 2) != 0)
            {
                // An odd-length input is padded with a space, so the last pair becomes one digit
                // plus a space and Trim turns it into a single nibble: "ABC" gives 0xAB, 0x0C.
                hexString += " ";
            }
            byte[] returnBytes = new byte[hexString.Length / 2];
            for (int i = 0; i < returnBytes.Length; i++)
            {
                // Non-hex characters make Convert.ToByte throw; a null input fails earlier, at
                // Replace.
                returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2).Trim(), 16);
            }
            return returnBytes;
        }

        /// <summary>
        /// byte[]转16进制字符串
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="datalength"></param>
        /// <returns></returns>
        public static string byteToHexStr(byte[] bytes, int datalength)
        {
            string returnStr = "";
            if (bytes != null)
            {
                // datalength is not checked against bytes.Length, so a larger value throws
                // IndexOutOfRangeException.
                for (int i = 0; i < datalength; i++)
                {
                    returnStr += string.Format(" {0}", bytes[i].ToString("X2"));
                }
            }
            // Each byte adds a leading space that is dropped here: {0x01,0xFF} gives "01 FF".
            return returnStr.Length > 0 ? returnStr.Substring(1) : "";
        }

        /// <summary>
        /// 数据倒序
        /// </summary>
        /// <param name="str">数据</param>
        /// <returns></returns>
        public static string ReverseData(String str)
        {
            // Inputs shorter than 8 are padded with zeros on the right and then reversed, so "12"
            // becomes "00000021".
            if (str.Length < 8)
            {
                String numstr = str;
                for (int i = 0; i < 8 - str.Length; i++)
                {
                    numstr = numstr + "0";
                }
                str = numstr;
            }
            String getStr = "";
            for (int i = str.Length - 1; i >= 0; i--)
            {
                getStr = getStr + str[i].ToString();
            }
            return getStr;
        }

        /// <summary>
        /// 数据倒序
        /// </summary>
        /// <param name="str">数据</param>
        /// <returns></returns>
        public static string ReverseData2(String str)
        {
            String getStr = "";
            for (int i = str.Length - 1; i >= 0; i--)
            {
                getStr = getStr + str[i].ToString();
            }
            return getStr;
        }

        /// <summary>
        /// 指定位数的16进制字符串，大于该长度，取后面该长度数据；小于该长度，前面补0。
        /// </summary>
        /// <param name="str">数据</param>
        /// <param name="returnCoun">返回几位16进制</param>
        /// <returns></returns>
        public static string getHexStr(String str, int returnCoun)
        {
            if (str == "")
            {
                return "";
            }
            // A non-empty input must be a decimal integer; anything else makes Convert.ToInt32
            // throw.
            return getHexStr(Convert.ToInt32(str), returnCoun);
        }

        /// <summary>
        /// 指定位数的16进制字符串，大于该长度，取后面该长度数据；小于该长度，前面补0。
        /// </summary>
        /// <param name="n">数据</param>
        /// <param name="returnCoun">返回几位16进制</param>
        /// <returns></returns>
        public static string getHexStr(int n, int returnCoun)
        {
            // The "x" format pads to returnCoun digits but never truncates, so a longer value is cut
            // to its last returnCoun digits here: 300 with 2 gives "2c"; the padding loop below never adds anything.
            string returnStr = n.ToString(string.Format("x{0}", returnCoun));
            returnStr = returnStr.Substring(Math.Max(0, returnStr.Length - returnCoun));
            if (returnStr.Length < returnCoun)
            {
                StringBuilder stringBuilder = new StringBuilder();
                for (int i = 0; i < returnCoun - returnStr.Length; i++)
                {
                    stringBuilder.Append("0");
                }

                returnStr = stringBuilder.ToString() + returnStr;
            }
            return returnStr;
        }


        /// <summary>
        /// 检查响应数据是否异常
        /// </summary>
        /// <param name="hexstring">响应数据</param>
        /// <param name="errCode">异常代码</param>
        /// <returns>true正常</returns>
        public static bool checkHexStr(string hexstring, out string errCode)
        {
            String[] sbuff = hexstring.Trim().Split(' ');
            // Matches a 9-field reply whose eighth field begins with 8, the error-reply layout;
            // "…83 02" gives errCode "03_02". Any other shape counts as normal.
            if (sbuff.Length == 9 && sbuff[7].Length == 2 && sbuff[7].IndexOf("8") == 0)
            {
                errCode = "0" + sbuff[7].Substring(1) + "_" + sbuff[8];
                return false;
            }
            else
            {
                errCode = "";
                return true;
            }
        }

        public static int HexToInt(string str)
        {
            // Accepts hex digits only, without a "0x" prefix; values above 7FFFFFFF throw
            // OverflowException.
            return int.Parse(str, System.Globalization.NumberStyles.HexNumber);
        }


        /// <summary>
        ///  将16进制转换为10进制字符或者2进制字符
        /// </summary>
        /// <param name="str">字符串</param>
        /// <param name="type">类型2【2进制】 10【10进制】16【16进制】</param>
        /// <returns></returns>
        public static string HexToIntStr(string str, int type)
        {
            // type must be 2, 8, 10 or 16, or Convert.ToString throws.
            return Convert.ToString(HexToInt(str), type);
        }

    }
}
