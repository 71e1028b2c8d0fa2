/*
 * Carries the lookup URL, account name and password, the password in whatever form the settings
 * store it.
 */
namespace QslCreator.Configuration
{
    public class ConfigQrzLookup
    {
        public string QrzLookupURL
        {
            get;
            set;
        }


        public string QrzAccountName
        {
            get;
            set;
        }

        public string QrzAccountpw
        {
            get;
            set;
        }

    }
}
