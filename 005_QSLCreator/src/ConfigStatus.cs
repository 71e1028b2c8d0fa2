/*
 * Holds a validity flag with a list of messages; each message carries its text and the flags err
 * and gen, both false unless given.
 */
using System.Collections.Generic;

namespace QSLCreator
{
    public class ConfigStatus
    {
        public bool isValid { get; set; }
        public List<ConfigStatusMessage> msgs { get; set; }
    }

    public class ConfigStatusMessage
    {
        public string msg;
        public bool err;
        public bool gen;
        public ConfigStatusMessage(string Msg, bool Error = false, bool genmsg = false)
        {
            msg = Msg;
            err = Error;
            gen = genmsg;
        }
    }

}
