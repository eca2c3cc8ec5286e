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
    // Returned as-is when the URL is empty or the request fails before ret is reassigned.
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
            readStream = txtReader.ReadToEnd();
            txtReader.Close();
            siteResponse.Close();

            ret = readStream;

            searchIndex = readStream.IndexOf("IP Address");
            // Drops everything up to 32 characters past the start of "IP Address", so the address
            // must begin exactly there; if the label is missing, IndexOf gives -1 and 31
            // characters are removed instead.
            readStream = readStream.Remove(0, searchIndex+32);
            possibleIP = readStream.Substring(0, 15);

            Regex Regexp = new Regex(@"(\d{1,3}\.\d{1,3}\.\d{1,3}.\d{1,3}).*");
            // If the regex does not match, the 15 raw characters are returned unchanged.
            ret = Regexp.Replace(possibleIP, "$1");
        }
        else
        {
            DevicesException e = new DevicesException("SOHO Router Error : Router status HTML page not set when trying to call method CurrentIP(). Router status page must be set first.", "error", 301);
        }
    }
    catch
    {
        DevicesException e = new DevicesException("SOHO Router Error : Could not retrieve IP using method CurrentIP() from " + StatusPageURL, "error", 300);
    }

    return(ret);
}
}
}
