/*
 * Checks whether a string starts with a Unicode letter or underscore; one overload also returns
 * its characters, null for null input.
 */
namespace BCSConnector
{
 using System;

 static class StringExtensions
 {
  public static bool StartsWithLetterOrUnderscore(this String s)
  {
   Char[] chars;

   return s.StartsWithLetterOrUnderscore(out chars);
  }

  public static bool StartsWithLetterOrUnderscore(this String s, out Char[] chars)
  {
   if (null == s)
   {
    chars = null;
    return false;
   }

   chars = s.ToCharArray();

   // Empty strings fail before indexing.
   return 0 != chars.Length && (Char.IsLetter(chars[0]) || '_' == chars[0]);
  }
 }
}
