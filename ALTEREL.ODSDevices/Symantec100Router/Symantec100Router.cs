using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

// Definition for Symantec 100 Router
// Gets the current IP from the router's status page, which is normally only available when on the network.

namespace ALTEREL.ODSDevices
{  
    public class Symantec100Router : IODSDevice
    {

        private string _StatusPageURL;
        public string StatusPageURL
        {
            get { return _StatusPageURL; }
            set { _StatusPageURL = value; }
        }

        private bool _HasStatusURL;
        public bool HasStatusURL
        {
            get { return _HasStatusURL; }
            set { _HasStatusURL = value; }
        }

        public string Name()
        {
            return "Symantec 100 Router";
        }

        public Symantec100Router() 
        {
            HasStatusURL = true;
            StatusPageURL = "http://localhost/amms/status.html";
        }

        public string CurrentIP()
        {
            string CurrentIPAddress = "0.0.0.0";
            string FullResponse = "";
            string CutResponse = "";
            int StartPosOfIP = 0;

            try
            {
                if (StatusPageURL != "")
                {
                    System.Net.WebRequest myReq = System.Net.WebRequest.Create(StatusPageURL);
                    System.Net.WebResponse myResp = myReq.GetResponse();
                    System.IO.StreamReader sr = new System.IO.StreamReader(myResp.GetResponseStream());
                    try
                    {
                        FullResponse = sr.ReadToEnd();
                    }
                    finally
                    {
                        sr.Close();
                        myResp.Close();
                    }

                    CurrentIPAddress = FullResponse;

                    // trick is to find the IP address, not the WAN MAC address that follows it,
                    // hence the two steps below
                    StartPosOfIP = FullResponse.IndexOf("IP Address");
                    // The skip is IndexOf plus 47 characters past the label. A short page makes
                    // Remove throw, and the catch then returns 0.0.0.0.
                    FullResponse = FullResponse.Remove(0, StartPosOfIP + 32 + 15);

                    CutResponse = FullResponse.Substring(0,15);

                    Regex RegexIP = new Regex(@"(\d{1,3}\.\d{1,3}\.\d{1,3}.\d{1,3}).*");

                    // Replace keeps only the captured address. A page without the label, or
                    // without an address at the offset, goes to the catch instead.
                    if (StartPosOfIP < 0 || !RegexIP.IsMatch(CutResponse))
                    {
                        throw new FormatException("No IP address on the status page.");
                    }
                    CurrentIPAddress = RegexIP.Replace(CutResponse, "$1");
                }
                else
                {
                    new ODSDevices.DevicesException("Symantec 100 Router Error : Router status HTML page not set when trying to call method CurrentIP(). Router status page must be set first.", "error",301);
                }
            }
            catch
            {
                // As above, nothing is thrown here: the error is logged and callers get 0.0.0.0,
                // no address.
                CurrentIPAddress = "0.0.0.0";
                new ODSDevices.DevicesException("Symantec 100 Router Error : Could not retrieve IP using method CurrentIP() from " + StatusPageURL, "error",300);
            }

            return CurrentIPAddress;
            
        }

        

        // Required to satisfy interface just returns empty strings
        #region IODSDevice Members

        public string Username
        {
            get { return ""; }
            set {}
        }

        public string Password
        {
            get { return ""; }
            set {}
        }

        public string Domain
        {
            get { return ""; }
            set {}
        }

        #endregion
    }
}
