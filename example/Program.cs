// Plays the caller's part: reads a tag code, prints its tag's two addresses, its scrambled code
// and the tag code read back from that scrambled code.
using System;

Arithmetic.Arithmetic arithmetic = new Arithmetic.Arithmetic();
Arithmetic.Tag tag = arithmetic.TagCodeToTag(args[0]);
string encryptedCode = arithmetic.TagCodeToEncryptedCode(args[0]);
Console.WriteLine(tag.ipa);
Console.WriteLine(tag.ipb);
Console.WriteLine(encryptedCode);
Console.WriteLine(arithmetic.EncryptedCodeToTagCode(encryptedCode));
