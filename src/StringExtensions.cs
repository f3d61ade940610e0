using System;

public static class StringExtensions
{
    /// <summary>
    /// Replace the XML entities in the String with the characters
    /// they stand for
    /// </summary>
    public static string UnescapeXML(this string s)
    {
        // Null or empty input is returned unchanged.
        if (string.IsNullOrEmpty(s)) { return s; }
        
        string returnString = s;
        returnString = returnString.Replace("&apos;","'");
        returnString = returnString.Replace("&quot;", "\"");
        returnString = returnString.Replace("&gt;", ">");
        returnString = returnString.Replace("&lt;", "<");
        // &amp; goes last so "&amp;lt;" decodes to the text "&lt;" and not to "<"; replacing it
        // earlier would decode twice.
        returnString = returnString.Replace("&amp;", "&");
        
        return returnString; 
    }
}
