/*
 * Builds a fixed list of attenuation choices when constructed. Each label, from 0db down to -40db
 * in 0.5 dB steps, is paired with a numeric code. The list is exposed through both a public field
 * and a property.
 */
using System.Collections.Generic;

namespace WpfMg2240.cls
{
    public class DbClass
    {
        /// <summary>
        /// There are 81 labels, and index i stands for -0.5*i dB; for example, index 3 is -1.5db.
        /// </summary>
        private string[] data = { "0db","-0.5db","-1db", "-1.5db", "-2db", "-2.5db", "-3db", "-3.5db", "-4db", "-4.5db",
                                  "-5db","-5.5db","-6db", "-6.5db", "-7db", "-7.5db", "-8db", "-8.5db", "-9db", "-9.5db",
                                  "-10db","-10.5db","-11db", "-11.5db", "-12db", "-12.5db", "-13db", "-13.5db", "-14db", "-14.5db",
                                  "-15db","-15.5db","-16db", "-16.5db", "-17db", "-17.5db", "-18db", "-18.5db", "-19db", "-19.5db",
                                  "-20db","-20.5db","-21db", "-21.5db", "-22db", "-22.5db", "-23db", "-23.5db", "-24db", "-24.5db",
                                  "-25db","-25.5db","-26db", "-26.5db", "-27db", "-27.5db", "-28db", "-28.5db", "-29db", "-29.5db",
                                  "-30db", "-30.5db", "-31db", "-31.5db", "-32db", "-32.5db", "-33db", "-33.5db", "-34db", "-34.5db",
                                  "-35db", "-35.5db", "-36db", "-36.5db", "-37db", "-37.5db", "-38db", "-38.5db", "-39db", "-39.5db",
                                  "-40db"};

        /// <summary>
        /// Indices 0-79 get codes 80 down to 1, so code = 80 - i. For example, -1.5db at index 3
        /// gets 77. The last entry, -40db at index 80, gets 128 instead.
        /// </summary>
        private int[] values = { 80,79,78,77,76,75,74,73,72,71,70,69,68,67,66,65,64,63,62,61,60,59,
                                            58,57,56,55,54,53,52,51,50,49,48,47,46,45,44,43,42,41,40,39,38,37,36,35,34,
                                            33,32,31,30,29,28,27,26,25,24,23,22,21,20,19,18,17,16,15,14,13,12,11,10,9,8,7,6,5,4,3,2,1,128};

        public List<Db> dbData = new List<Db>();

        public DbClass() {
            // dBプロパティ
            // --------------------------------------------------------
            for (int i = 0; i < values.Length; ++i)
            {
                var db = new Db();
                db.name = data[i];
                db.value = values[i];
                dbData.Add(db);
            }

        }

        /// <summary>
        /// The property and the public dbData field share one list, so assigning through either
        /// replaces what both expose.
        /// </summary>
        public List<Db> DbData
        {
            get
            {
                return dbData;
            }
            set
            {
                dbData = value;
            }
        }

    }
}
