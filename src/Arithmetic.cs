/*
 * Converts a tag between four forms: a Tag holding two dotted addresses and four fixed fields, a
 * tag number from 1 to 300,000,000, a 14-character tag code, and a 50-character encoded string.
 * IPToNumber and NumberToIP turn addresses into mixed-radix numbers, which are measured as 1-based
 * offsets from the two static base addresses; the first address picks a block of 20000 and the
 * second picks the slot within that block. Tag codes split the number into two five-digit halves.
 * The encoded form maps digit pairs through the rand table and hides them among filler taken from
 * the same table. Public methods chain these conversions and report failure with "-1", "", 0 or an
 * empty Tag, except where a string parse throws.
 */
using System;

namespace Arithmetic
{
    public class Arithmetic
    {
        /// <summary>
        /// True when the first address lies within the 15000 numbers starting at beginingIPa_AAAA
        /// and the second within the 20000 starting at beginingIPb_AAAA, both ends inclusive; these
        /// limits make the largest tag number 14999 * 20000 + 20000 = 300,000,000.
        /// </summary>
        private bool IsInIP(Tag t)
        {
            ulong ipa = IPToNumber(t.ipa);
            ulong ipb = IPToNumber(t.ipb);
            ulong ipa_A = IPToNumber(beginingIPa_AAAA);
            ulong ipb_A = IPToNumber(beginingIPb_AAAA);
            ulong ipa_B = IPToNumber(beginingIPa_AAAA) + 14999;
            ulong ipb_B = IPToNumber(beginingIPb_AAAA) + 19999;

            if (ipa >= ipa_A && ipa <= ipa_B && ipb >= ipb_A && ipb <= ipb_B)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Result codes are "-1" when either address fails IsValidIP, "-2" when any of xa, ya, xb,
        /// yb is not "01", "AAAA" when the tag lies in range and "0" when it is well formed but
        /// outside it; callers test the result with IsNumber, so only "AAAA" counts as success.
        /// </summary>
        public string IsValidTag(Tag t)
        {
            string result = "";
            if (!(IsValidIP(t.ipa) && IsValidIP(t.ipb)))
            {
                return "-1";
            }
            else if (t.xa != "01" || t.ya != "01" || t.xb != "01" || t.yb != "01")
            {
                return "-2";
            }
            else
            {
                if (IsInIP(t))
                {
                    result = "AAAA";
                }
                else
                {
                    result = "0";
                }
                return result;
            }
        }

        private bool IsValidIP(string ip)
        {
            // Exactly four dot-separated parts are required, and any exception from
            // Convert.ToInt32, such as an empty part or a non-digit, becomes false instead of
            // propagating.
            string[] sections = ip.Split(new char[] { '.' });

            if (sections.Length != 4)
            {
                return false;
            }

            int t1, t2, t3, t4;
            try
            {
                t1 = Convert.ToInt32(sections[0]);
                t2 = Convert.ToInt32(sections[1]);
                t3 = Convert.ToInt32(sections[2]);
                t4 = Convert.ToInt32(sections[3]);
            }
            catch
            {
                return false;
            }

            if (t1 < 0 || t1 > 255)
            {
                return false;
            }
            if (t2 < 0 || t2 > 255)
            {
                return false;
            }
            // The second section runs 0..255 and the third 0..23, the ranges that IPToNumber and
            // NumberToIP number them in.
            if (t3 < 0 || t3 > 23)
            {
                return false;
            }
            if (t4 < 0 || t4 > 255)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 1-based distance of curIP from referIP: equal addresses give 1 and the next address
        /// gives 2; an invalid address counts as 0 because IPToNumber returns 0 for it.
        /// </summary>
        public ulong PatternNumber(string curIP, string referIP)
        {
            ulong result = IPToNumber(curIP) - IPToNumber(referIP) + 1;
            return result;
        }

        private ulong IPToNumber(string ip)
        {
            if (IsValidIP(ip))
            {
                string[] sections = ip.Split(new char[] { '.' });
                int d, c, b, a;
                d = Convert.ToInt32(sections[3]) + 1;
                c = Convert.ToInt32(sections[2]);
                b = Convert.ToInt32(sections[1]);
                a = Convert.ToInt32(sections[0]);
                ulong result = Convert.ToUInt64(d + (c * 256) + (b * 24 * 256) + (a * 256 * 24 * 256));
                return result;
            }
            else
            {
                return 0;
            }
        }

        private string NumberToIP(ulong ipnumber)
        {
            ipnumber -= 1;
            ulong d, c, b, a;

            if (ipnumber >= (256 * 6 * 1024))
            {
                a = (ipnumber / (256 * 6 * 1024));
                b = ((ipnumber % (256 * 6 * 1024)) / (256 * 24));
                c = ((ipnumber % (256 * 6 * 1024)) % (256 * 24)) / 256;
                d = ((ipnumber % (256 * 6 * 1024)) % (256 * 24)) % 256;
            }
            else if (ipnumber >= (256 * 24) && ipnumber < (256 * 6 * 1024))
            {
                a = 0;
                b = ipnumber / (256 * 24);
                c = (ipnumber % (256 * 24)) / 256;
                d = (ipnumber % (256 * 24)) % 256;
            }
            else if (ipnumber >= 256 && ipnumber < (256 * 24))
            {
                a = 0;
                b = 0;
                c = ipnumber / 256;
                d = ipnumber % 256;
            }
            else if (ipnumber < 256 && ipnumber != 0)
            {
                a = 0;
                b = 0;
                c = 0;
                d = ipnumber;
            }
            else
            {
                a = 0;
                b = 0;
                c = 0;
                d = 0;
            }

            string result = a + "." + b + "." + c + "." + d;
            return result;
        }

        /// <summary>
        /// Undoes PatternNumber: the address patternNumber - 1 steps after referIP, so a pattern of
        /// 1 returns referIP itself.
        /// </summary>
        public string RelativeIP(string referIP, ulong patternNumber)
        {
            ulong number1 = IPToNumber(referIP);
            ulong number2 = number1 + patternNumber - 1;
            string result = NumberToIP(number2);
            return result;
        }

        /// <summary>
        /// Used only by NumberToTag. Mode "b" receives n % 20000, where 0 means the last slot,
        /// 20000. The other mode receives n / 20000. For an exact multiple of 20000 the tag sits in
        /// the last slot of the previous block, hence the - 1; otherwise the quotient is already
        /// the 0-based block offset. Tracing n = 20000 gives the base address and base + 19999; n =
        /// 20001 gives base + 1 and the base.
        /// </summary>
        private string RelativeIP(string referIP, ulong patternNumber, string mode, ulong tagNumber)
        {
            if (mode == "b")
            {
                if (patternNumber == 0)
                {
                    patternNumber = 20000;
                }
                ulong number1 = IPToNumber(referIP);
                ulong number2 = number1 + patternNumber - 1;
                string result = NumberToIP(number2);
                return result;
            }
            else
            {
                if (tagNumber % 20000 == 0)
                {
                    ulong number1 = IPToNumber(referIP);
                    ulong number2 = number1 + patternNumber - 1;
                    string result = NumberToIP(number2);
                    return result;
                }
                else
                {
                    ulong number1 = IPToNumber(referIP);
                    ulong number2 = number1 + patternNumber;
                    string result = NumberToIP(number2);
                    return result;
                }
            }
        }

        /// <summary>
        /// A code shorter than 12 characters, or with non-digits in its two number fields, throws
        /// from TagCodeToNumber instead of returning "-1".
        /// </summary>
        public string IsValidTagCode(string tagCode)
        {
            ulong tagNumber = TagCodeToNumber(tagCode);
            if (tagNumber > 0 && tagNumber <= 300000000)
            {
                return "AAAA";
            }
            else
            {
                return "-1";
            }
        }

        /// <summary>
        /// Block offset of the first address times 20000 plus the 1-based slot of the second; first
        /// at offset 2 and second at PatternNumber 7 gives 2 * 20000 + 7 = 40007. Every numeric
        /// validity code, including "0" for out of range, leaves the result at 0.
        /// </summary>
        public ulong TagToNumber(Tag t)
        {
            string validity = IsValidTag(t);
            ulong result = 0;
            if (IsNumber(validity))
            {
                result = 0;
            }
            else if (validity == "AAAA")
            {
                result = ((PatternNumber(t.ipa, beginingIPa_AAAA) - 1) * 20000) + PatternNumber(t.ipb, beginingIPb_AAAA);
            }
            return result;
        }

        /// <summary>
        /// Numbers above the cap give a default Tag whose fields are all null; the four "01" fields
        /// are the values IsValidTag demands.
        /// </summary>
        private Tag NumberToTag(ulong tagNumber)
        {
            Tag tag = new Tag();
            if (tagNumber <= 300000000)
            {
                tag.ipa = RelativeIP(beginingIPa_AAAA, tagNumber / 20000, "a", tagNumber);
                tag.ipb = RelativeIP(beginingIPb_AAAA, tagNumber % 20000, "b", tagNumber);
                tag.xa = "01";
                tag.ya = "01";
                tag.xb = "01";
                tag.yb = "01";
            }
            return tag;
        }

        /// <summary>
        /// Quotient and remainder by 100000, each suffixed with "AA" and left-padded to 7
        /// characters, so 123456789 becomes "01234AA56789AA". The cap keeps the quotient within
        /// five digits, and numbers above it give "".
        /// </summary>
        public string NumberToTagCode(ulong tagNumber)
        {
            string result = "";
            if (tagNumber <= 300000000)
            {
                string part1 = (tagNumber / 100000).ToString() + "AA";
                string part2 = (tagNumber % 100000).ToString() + "AA";
                while (part1.Length < 7)
                {
                    part1 = "0" + part1;
                }
                while (part2.Length < 7)
                {
                    part2 = "0" + part2;
                }
                result = part1 + part2;
            }
            return result;
        }

        /// <summary>
        /// Reads characters 0 to 4 and 7 to 11, skipping the "AA" after the first half; Substring
        /// throws on shorter input and Convert.ToInt32 throws on non-digits.
        /// </summary>
        public ulong TagCodeToNumber(string tagCode)
        {
            string[] parts = new string[2];
            parts[0] = tagCode.Substring(0, 5);
            parts[1] = tagCode.Substring(7, 5);
            int part1 = Convert.ToInt32(parts[0]);
            int part2 = Convert.ToInt32(parts[1]);
            return (ulong)part1 * 100000 + (ulong)part2;
        }

        public string NumberToEncryptedCode(ulong tagNumber)
        {
            if (tagNumber <= 300000000)
            {
                return EncryptedCode25(tagNumber);
            }
            else
            {
                return "-1";
            }
        }

        /// <summary>
        /// Pads the number to 10 digits, splits it into five two-digit pairs and replaces each pair
        /// p with rand[p]. The filler is 19 consecutive rand entries starting at the index e, the
        /// mapped last pair, each written as two digits, which gives 38 characters.
        /// </summary>
        private string EncryptedCode25(ulong tagNumber)
        {
            string strtagNumber = tagNumber.ToString();
            while (strtagNumber.Length < 10)
            {
                strtagNumber = "0" + strtagNumber;
            }
            int a = Convert.ToInt32(strtagNumber.Substring(0, 2));
            int b = Convert.ToInt32(strtagNumber.Substring(2, 2));
            int c = Convert.ToInt32(strtagNumber.Substring(4, 2));
            int d = Convert.ToInt32(strtagNumber.Substring(6, 2));
            int e = Convert.ToInt32(strtagNumber.Substring(8, 2));
            a = rand[a];
            b = rand[b];
            c = rand[c];
            d = rand[d];
            e = rand[e];
            string gNumber = "";
            // Indexes past 99 wrap to 0, so the filler always holds 19 entries whatever e is.
            for (int j = e; j < e + 19; j++)
            {
                int temp = j;
                if (temp > 99)
                {
                    temp = temp - 100;
                }
                string strTemp = rand[temp].ToString();
                if (strTemp.Length == 1)
                {
                    strTemp = "0" + strTemp;
                }
                gNumber += strTemp;
            }
            // Values below 10 get a leading zero, keeping each mapped pair two characters wide for
            // the fixed-position reads in EncryptedCodeToNumber.
            string strA = a.ToString();
            if (a < 10)
            {
                strA = "0" + a.ToString();
            }
            string strB = b.ToString();
            if (b < 10)
            {
                strB = "0" + b.ToString();
            }
            string strC = c.ToString();
            if (c < 10)
            {
                strC = "0" + c.ToString();
            }
            string strD = d.ToString();
            if (d < 10)
            {
                strD = "0" + d.ToString();
            }
            string strE = e.ToString();
            if (e < 10)
            {
                strE = "0" + e.ToString();
            }
            string mappedPairs = strA + strB + strC + strD + strE;
            // Each insert moves later characters right by one, so the ten digits land at location,
            // location + 2, ..., location + 18 with one filler character between each; since
            // location = e % 10 is at most 9, the last one sits at index 27 or lower.
            int location = e % 10;
            string encryptedCode = gNumber;
            for (int j = 0; j < 10; j++)
            {
                encryptedCode = encryptedCode.Insert(location, mappedPairs[j].ToString());
                location += 2;
            }
            // The trailing strE lets the decoder recover both the insertion start (e % 10) and the
            // filler start (e); the total length is 38 + 10 + 2 = 50.
            encryptedCode = encryptedCode + strE;
            return encryptedCode;
        }

        public ulong EncryptedCodeToNumber(string encryptedCode)
        {
            // Anything but exactly 50 characters returns 0, which callers treat as failure.
            if (encryptedCode.Length == 50)
            {
                int temp = Convert.ToInt32(encryptedCode.Substring(48, 2)) % 10;
                int removeAt = temp;
                string mappedPairs = "";
                for (int i = 0; i < 10; i++)
                {
                    mappedPairs = mappedPairs + encryptedCode[temp];
                    temp = temp + 2;
                }
                string str = encryptedCode;
                // After each removal the next embedded digit has moved one place left, so removeAt
                // advances by 1, not 2; Substring(0, 38) then drops the trailing strE.
                for (int i = 0; i < 10; i++)
                {
                    str = str.Remove(removeAt, 1);
                    removeAt++;
                }
                str = str.Substring(0, 38);
                int prenum = Convert.ToInt32(encryptedCode.Substring(48, 2));
                string gNumber1 = "";
                for (int i = prenum; i < prenum + 19; i++)
                {
                    int temp1 = i;
                    if (temp1 > 99)
                    {
                        temp1 = temp1 - 100;
                    }
                    string strTemp = rand[temp1].ToString();
                    if (strTemp.Length == 1)
                    {
                        strTemp = "0" + strTemp;
                    }
                    gNumber1 = gNumber1 + strTemp;
                }

                // A string whose remaining filler differs from the filler rebuilt from its last
                // two characters returns 0. On a match, GetLocation turns each mapped pair back
                // into its original pair, and the five pairs join into the 10-digit number;
                // leading zeros disappear in Convert.ToUInt64.
                if (str == gNumber1)
                {
                    string a = mappedPairs.Substring(0, 2);
                    string b = mappedPairs.Substring(2, 2);
                    string c = mappedPairs.Substring(4, 2);
                    string d = mappedPairs.Substring(6, 2);
                    string e = mappedPairs.Substring(8, 2);
                    string A1 = GetLocation(Convert.ToInt32(a));
                    string A2 = GetLocation(Convert.ToInt32(b));
                    string A3 = GetLocation(Convert.ToInt32(c));
                    string A4 = GetLocation(Convert.ToInt32(d));
                    string A5 = GetLocation(Convert.ToInt32(e));
                    ulong TagNumber = Convert.ToUInt64(A1 + A2 + A3 + A4 + A5);
                    return TagNumber;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// True only when the whole string parses as a signed 64-bit number, used to tell the
        /// error results "-1", "-2" and "0" from "AAAA".
        /// </summary>
        private bool IsNumber(string str)
        {
            bool result;
            try
            {
                Convert.ToInt64(str);
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Any numeric code from IsValidTag, "0" included, gives "-1".
        /// </summary>
        public string TagToTagCode(Tag t)
        {
            string validity = IsValidTag(t);
            if (IsNumber(validity))
            {
                return "-1";
            }
            else
            {
                return NumberToTagCode(TagToNumber(t));
            }
        }

        /// <summary>
        /// Failure is a default Tag with null fields, not an exception, unless TagCodeToNumber
        /// throws on malformed input.
        /// </summary>
        public Tag TagCodeToTag(string tagCode)
        {
            string validity = IsValidTagCode(tagCode);
            if (IsNumber(validity))
            {
                return new Tag();
            }
            else
            {
                return NumberToTag(TagCodeToNumber(tagCode));
            }
        }

        public string EncryptedCodeToTagCode(string encryptedCode)
        {
            ulong tagNumber = EncryptedCodeToNumber(encryptedCode);
            if (tagNumber == 0)
            {
                return "-1";
            }
            else
            {
                return NumberToTagCode(tagNumber);
            }
        }

        /// <summary>
        /// Failure here is "", while NumberToEncryptedCode reports an over-cap number as "-1".
        /// </summary>
        public string TagCodeToEncryptedCode(string tagCode)
        {
            string validity = IsValidTagCode(tagCode);
            if (IsNumber(validity))
            {
                return "";
            }
            else
            {
                return NumberToEncryptedCode(TagCodeToNumber(tagCode));
            }
        }

        public string TagToEmcryptedCode(Tag t)
        {
            string validity = IsValidTag(t);
            if (IsNumber(validity))
            {
                return "-1";
            }
            else
            {
                return NumberToEncryptedCode(TagToNumber(t));
            }
        }

        /// <summary>
        /// A decode result of 0, from a wrong length or a filler mismatch, gives a default Tag.
        /// </summary>
        public Tag EncryptedCodeToTag(string encryptedCode)
        {
            ulong tagNumber = EncryptedCodeToNumber(encryptedCode);
            if (tagNumber == 0)
            {
                return new Tag();
            }
            else
            {
                return NumberToTag(tagNumber);
            }
        }

        /// <summary>
        /// Fifty consecutive tag codes starting at the number of pageCode, which is not
        /// range-checked; numbers past 300,000,000 produce "" entries.
        /// </summary>
        public string[] PageCodeToTagCode(string pageCode)
        {
            string[] tagCodeArr = new string[50];
            ulong pageNum = TagCodeToNumber(pageCode);
            for (ulong i = 0; i < 50; i++)
            {
                tagCodeArr[i] = NumberToTagCode(pageNum + i);
            }
            return tagCodeArr;
        }

        /// <summary>
        /// Only the second address is returned; an invalid code yields the empty Tag, so the result
        /// is null.
        /// </summary>
        public string TagCodeToIP(string tagCode)
        {
            Tag t = TagCodeToTag(tagCode);
            return t.ipb;
        }

        /// <summary>
        /// The MD5 hash as 32 upper-case hex characters, two for each byte.
        /// </summary>
        public string GetMD5_32(string strData)
        {
            System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            // Encoding.Default decides which bytes are hashed, so non-ASCII input can hash
            // differently on runtimes with different default encodings.
            byte[] result = md5.ComputeHash(System.Text.Encoding.Default.GetBytes(strData));
            string toreturn = String.Empty;
            for (int i = 0; i < result.Length; i++)
                toreturn += (result[i].ToString("X2"));
            return toreturn;
        }
        public string ValidTag(Tag t)
        {
            string result = TagToEmcryptedCode(t);
            if (result == "-1")
            {
                result = "0";
            }
            return result;
        }

        /// <summary>
        /// Index of number in rand as two digits; when no entry matches, the result is "".
        /// </summary>
        private string GetLocation(int number)
        {
            string Location = "";
            // The loop does not stop at the first match, so if a value occurs more than once the
            // highest index wins.
            for (int i = 0; i < rand.Length; i++)
            {
                if (number == rand[i])
                {
                    Location = i.ToString();
                }
            }
            if (Location.Length == 1)
            {
                Location = "0" + Location;
            }
            return Location;
        }

        /// <summary>
        /// Reference points for tag offsets: the first address is counted from beginingIPa_AAAA and
        /// the second from beginingIPb_AAAA.
        /// </summary>
        private static string beginingIPa_AAAA = "83.82.0.0";
        private static string beginingIPb_AAAA = "83.82.0.0";
        /// <summary>
        /// Substitution table indexed by two-digit pairs 0 to 99 when encoding and searched by
        /// GetLocation when decoding; changing any entry breaks the decoding of encoded strings
        /// produced earlier.
        /// </summary>
        private int[] rand = new int[] { 25, 1, 0, 2, 4, 5, 7, 10, 13, 51, 15, 16, 17, 18, 19, 21, 22, 87, 65, 23, 24, 26, 39, 11, 27, 28, 29, 30, 8, 31, 32, 33, 35, 50, 3, 36, 37, 38, 14, 41, 20, 12, 6, 42, 91, 43, 44, 77, 46, 75, 47, 78, 48, 49, 52, 53, 54, 55, 56, 94, 58, 84, 60, 62, 63, 64, 34, 66, 67, 68, 70, 71, 72, 73, 57, 74, 76, 79, 80, 9, 59, 81, 82, 83, 85, 69, 98, 86, 88, 45, 89, 90, 92, 93, 40, 95, 61, 96, 97, 99 };
    }

    /// <summary>
    /// A default Tag, with every field null, is the failure value returned by TagCodeToTag,
    /// EncryptedCodeToTag and NumberToTag.
    /// </summary>
    public struct Tag
    {
        public string ipa;
        public string xa;
        public string ya;
        public string ipb;
        public string xb;
        public string yb;

        public Tag(string ipa, string xa, string ya, string ipb, string xb, string yb)
        {
            this.ipa = ipa;
            this.xa = xa;
            this.ya = ya;
            this.ipb = ipb;
            this.xb = xb;
            this.yb = yb;
        }
    }
}
