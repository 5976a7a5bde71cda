using System.Security.Cryptography;
using System.Text;

namespace WpfMg2240.cls
{
    class EncodeDecode
    {
        private CspParameters param;

        public EncodeDecode()
        {
            param = new CspParameters();
        }

        public string MD5(string str)
        {
            // Hashes the UTF-16LE bytes of str, so the result differs from a hash of its UTF-8
            // bytes.
            var md5 = new MD5CryptoServiceProvider();

            //文字列をbyte型配列に変換
            var data = Encoding.Unicode.GetBytes(str);

            //MD5CryptoServiceProviderからMD5コードを取得
            var bs = md5.ComputeHash(data);

            //byte型配列を文字列にする
            string strMa = "";
            for (int n = 0; n < bs.Length; n++)
            {
                // "X" drops leading zeros: 0x0A gives "A" and 0xFF gives "FF", so the length
                // varies from 16 to 32.
                strMa += bs[n].ToString("X");
            }
            return strMa;
        }
    }
}
