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
            md5.Dispose();

            //byte型配列を文字列にする
            string strMa = "";
            for (int n = 0; n < bs.Length; n++)
            {
                // Two digits a byte: 0x0A gives "0A", so the result is always 32 characters.
                strMa += bs[n].ToString("X2");
            }
            return strMa;
        }
    }
}
