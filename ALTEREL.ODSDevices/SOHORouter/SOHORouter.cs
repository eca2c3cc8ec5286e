using System;
using System.Text.RegularExpressions;
using System.Net;
using System.IO;

namespace ALTEREL.ODSDevices
{
public class SOHORouter : IODSDevice {

private string _StatusPageURL;
private bool _HasStatusURL;
public string StatusPageURL { get {return _StatusPageURL;} set {_StatusPageURL = value;} }
public bool HasStatusURL { get {return _HasStatusURL;} set {_HasStatusURL = value;} }
public string Username { get {return "";} set {} }
public string Password { get {return "";} set {} }
public string Domain { get {return "";} set {} }

public SOHORouter()
{
    HasStatusURL = true;
    StatusPageURL = "http://192.168.1.250/status.htm";
}

public string Name()
{
    return "SOHO Router";
}

public string CurrentIP()
{
    // Returned when the URL is empty or the address cannot be read from the status page.
    string ret = "0.0.0.0";
    string readStream = "";
    string possibleIP = "";
    int searchIndex = 0;

    try
    {
        if (StatusPageURL != "")
        {
            WebRequest webRequest = WebRequest.Create(StatusPageURL);
            WebResponse siteResponse = webRequest.GetResponse();
            StreamReader txtReader = new StreamReader(siteResponse.GetResponseStream());
            try
            {
                readStream = txtReader.ReadToEnd();
            }
            finally
            {
                txtReader.Close();
                siteResponse.Close();
            }

            ret = readStream;

            searchIndex = readStream.IndexOf("IP Address");
            // Drops everything up to 32 characters past the start of "IP Address", so the address
            // must begin exactly there. A page too short for that throws, and the catch below
            // returns 0.0.0.0.
            readStream = readStream.Remove(0, searchIndex+32);
            possibleIP = readStream.Substring(0, 15);

            Regex Regexp = new Regex(@"(\d{1,3}\.\d{1,3}\.\d{1,3}.\d{1,3}).*");
            // A page without the label, or without an address at the offset, is no status page
            // this router can read.
            if (searchIndex < 0 || !Regexp.IsMatch(possibleIP))
            {
                throw new FormatException("No IP address on the status page.");
            }
            ret = Regexp.Replace(possibleIP, "$1");
        }
        else
        {
            new DevicesException("SOHO Router Error : Router status HTML page not set when trying to call method CurrentIP(). Router status page must be set first.", "error", 301);
        }
    }
    catch
    {
        ret = "0.0.0.0";
        new DevicesException("SOHO Router Error : Could not retrieve IP using method CurrentIP() from " + StatusPageURL, "error", 300);
    }

    return(ret);
}
}
}
