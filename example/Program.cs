/*
 * Puts each key=value command-line argument into a ConfigController, then prints the settings file
 * name and each stored id with its value.
 */
using System;
using LcomKConfig;

namespace Example
{
    class Program
    {
        static void Main(string[] args)
        {
            ConfigController config = new ConfigController();
            foreach (string arg in args)
            {
                int pos = arg.IndexOf('=');
                if (pos >= 0)
                {
                    // The split is at the first '=', so "a=b=c" stores "b=c" under "a". Arguments
                    // without '=' are skipped.
                    config.setValue(arg.Substring(0, pos), arg.Substring(pos + 1));
                }
            }
            Console.WriteLine(config.ConfigFileName);
            string[] ids = config.getIdList();
            // getIdList gives null, not an empty array, when no ids are stored.
            if (ids != null)
            {
                foreach (string id in ids)
                {
                    Console.WriteLine(id + "=" + config.getValue(id));
                }
            }
        }
    }
}
