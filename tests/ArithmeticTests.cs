/*
 * Checks the Arithmetic library on one worked example. It converts both ways between a Tag, a
 * number, a tag code and an encrypted code. It then checks the address helpers, the MD5 helper and
 * the values returned for rejected or out-of-range input. Each test builds its own Arithmetic, so
 * no state passes between tests.
 */
using Xunit;

namespace ArithmeticTests
{
    /// <summary>
    /// One test a job listed in the README, on its worked values, through the library as a caller
    /// uses it; then the rules the jobs rest on.
    /// </summary>
    public class ArithmeticTests
    {
        /// <summary>
        /// Tag code of the number 100260: five digits, "AA", five more digits, "AA", as
        /// NumberAndTagCode also shows with 123456789.
        /// </summary>
        private const string TagCode = "00001AA00260AA";
        /// <summary>
        /// Encrypted code for 100260; ValidTag on the worked tag returns this same string.
        /// </summary>
        private const string EncryptedCode = "56945884265026521653060453846667687071727357747658";
        private static readonly Arithmetic.Tag WorkedTag = new Arithmetic.Tag("83.82.0.5", "01", "01", "83.82.1.3", "01", "01");

        [Fact]
        public void ValidatesATag()
        {
            Arithmetic.Arithmetic arithmetic = new Arithmetic.Arithmetic();
            // "AAAA" is the result for an accepted tag; the other results are checked in
            // IsValidTagTellsWhyATagIsRejected.
            Assert.Equal("AAAA", arithmetic.IsValidTag(WorkedTag));
            Assert.Equal(EncryptedCode, arithmetic.ValidTag(WorkedTag));
        }

        [Fact]
        public void TagToNumber()
        {
            Assert.Equal(100260UL, new Arithmetic.Arithmetic().TagToNumber(WorkedTag));
        }

        [Fact]
        public void NumberAndTagCode()
        {
            Arithmetic.Arithmetic arithmetic = new Arithmetic.Arithmetic();
            // 123456789 is padded to ten digits, 0123456789, and split into 01234 and 56789, each
            // half followed by "AA".
            Assert.Equal("01234AA56789AA", arithmetic.NumberToTagCode(123456789));
            Assert.Equal(123456789UL, arithmetic.TagCodeToNumber("01234AA56789AA"));
            Assert.Equal("AAAA", arithmetic.IsValidTagCode("01234AA56789AA"));
        }

        [Fact]
        public void NumberAndEncryptedCode()
        {
            Arithmetic.Arithmetic arithmetic = new Arithmetic.Arithmetic();
            // Encoding and decoding 100260 round-trips through the same encrypted code that
            // ValidTag returns.
            Assert.Equal(EncryptedCode, arithmetic.NumberToEncryptedCode(100260));
            Assert.Equal(100260UL, arithmetic.EncryptedCodeToNumber(EncryptedCode));
        }

        [Fact]
        public void TagAndTagCode()
        {
            Arithmetic.Arithmetic arithmetic = new Arithmetic.Arithmetic();
            Assert.Equal(TagCode, arithmetic.TagToTagCode(WorkedTag));
            Assert.Equal(WorkedTag, arithmetic.TagCodeToTag(TagCode));
        }

        [Fact]
        public void TagCodeAndEncryptedCode()
        {
            Arithmetic.Arithmetic arithmetic = new Arithmetic.Arithmetic();
            Assert.Equal(EncryptedCode, arithmetic.TagCodeToEncryptedCode(TagCode));
            Assert.Equal(TagCode, arithmetic.EncryptedCodeToTagCode(EncryptedCode));
        }

        [Fact]
        public void TagAndEncryptedCode()
        {
            Arithmetic.Arithmetic arithmetic = new Arithmetic.Arithmetic();
            Assert.Equal(EncryptedCode, arithmetic.TagToEmcryptedCode(WorkedTag));
            Assert.Equal(WorkedTag, arithmetic.EncryptedCodeToTag(EncryptedCode));
        }

        [Fact]
        public void PageCodeToTagCodes()
        {
            // A page code expands to 50 consecutive tag codes starting with itself, so the last
            // one here is 100260 + 49 = 100309.
            string[] tagCodes = new Arithmetic.Arithmetic().PageCodeToTagCode(TagCode);
            Assert.Equal(50, tagCodes.Length);
            Assert.Equal(TagCode, tagCodes[0]);
            Assert.Equal("00001AA00309AA", tagCodes[49]);
        }

        [Fact]
        public void TagCodeToIP()
        {
            Assert.Equal("83.82.1.3", new Arithmetic.Arithmetic().TagCodeToIP(TagCode));
        }

        [Fact]
        public void AddressArithmetic()
        {
            Arithmetic.Arithmetic arithmetic = new Arithmetic.Arithmetic();
            Assert.Equal(260UL, arithmetic.PatternNumber("83.82.1.3", "83.82.0.0"));
            Assert.Equal("83.82.1.3", arithmetic.RelativeIP("83.82.0.0", 260));
        }

        [Fact]
        public void MD5Hash()
        {
            // The standard MD5 of "abc", written as 32 uppercase hex digits.
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", new Arithmetic.Arithmetic().GetMD5_32("abc"));
        }

        [Fact]
        public void EncryptedCodeWithAChangedFillerDigitDecodesToZero()
        {
            // Altering only the first digit of a valid encrypted code makes it decode to 0 rather
            // than to some other number.
            Assert.Equal(0UL, new Arithmetic.Arithmetic().EncryptedCodeToNumber("6" + EncryptedCode.Substring(1)));
        }

        [Fact]
        public void RejectedTagsAndTagCodesGiveTheirErrorResults()
        {
            Arithmetic.Arithmetic arithmetic = new Arithmetic.Arithmetic();
            // Differs from WorkedTag only in its second field, "02" instead of "01".
            Arithmetic.Tag badCoordinate = new Arithmetic.Tag("83.82.0.5", "02", "01", "83.82.1.3", "01", "01");
            // Each call reports the rejection its own way: "-1" from both code builders, "0" from
            // ValidTag.
            Assert.Equal("-1", arithmetic.TagToTagCode(badCoordinate));
            Assert.Equal("-1", arithmetic.TagToEmcryptedCode(badCoordinate));
            Assert.Equal("0", arithmetic.ValidTag(badCoordinate));
            // Number 0 has no tag, so decoding its tag code gives an empty Tag and an empty
            // encrypted code.
            Assert.Equal(new Arithmetic.Tag(), arithmetic.TagCodeToTag("00000AA00000AA"));
            Assert.Equal("", arithmetic.TagCodeToEncryptedCode("00000AA00000AA"));
        }

        [Fact]
        public void IsValidTagTellsWhyATagIsRejected()
        {
            Arithmetic.Arithmetic arithmetic = new Arithmetic.Arithmetic();
            Assert.Equal("-1", arithmetic.IsValidTag(new Arithmetic.Tag("83.82.0.5", "01", "01", "83.82.1", "01", "01")));
            Assert.Equal("-1", arithmetic.IsValidTag(new Arithmetic.Tag("x", "01", "01", "y", "01", "01")));
            Assert.Equal("-1", arithmetic.IsValidTag(new Arithmetic.Tag("83.82.24.0", "01", "01", "83.82.1.3", "01", "01")));
            Assert.Equal("-2", arithmetic.IsValidTag(new Arithmetic.Tag("83.82.0.5", "01", "01", "83.82.1.3", "01", "02")));
            Assert.Equal("0", arithmetic.IsValidTag(new Arithmetic.Tag("83.81.0.5", "01", "01", "83.82.1.3", "01", "01")));
        }

        [Fact]
        public void AnExactMultipleOf20000TakesTheLastIpbOfItsIpa()
        {
            Arithmetic.Arithmetic arithmetic = new Arithmetic.Arithmetic();
            Arithmetic.Tag tag = arithmetic.TagCodeToTag("00000AA20000AA");
            Assert.Equal(new Arithmetic.Tag("83.82.0.0", "01", "01", "83.85.6.31", "01", "01"), tag);
            Assert.Equal(20000UL, arithmetic.TagToNumber(tag));
            Assert.Equal("83.82.0.1", arithmetic.TagCodeToTag("00000AA20001AA").ipa);
        }

        [Fact]
        public void NumbersPast300000000AreRefused()
        {
            Arithmetic.Arithmetic arithmetic = new Arithmetic.Arithmetic();
            // 300000000 is the largest accepted number; one more gives "" from NumberToTagCode and
            // "-1" from NumberToEncryptedCode.
            Assert.Equal("", arithmetic.NumberToTagCode(300000001));
            Assert.Equal("-1", arithmetic.NumberToEncryptedCode(300000001));
            // The page starts at 299999990, so index 10 is 300000000 and index 11, past the limit,
            // is "".
            string[] tagCodes = arithmetic.PageCodeToTagCode("02999AA99990AA");
            Assert.Equal("03000AA00000AA", tagCodes[10]);
            Assert.Equal("", tagCodes[11]);
        }
    }
}
