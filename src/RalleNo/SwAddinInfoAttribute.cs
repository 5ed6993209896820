/*
 * Declares an attribute carrying an add-in's title, description and load-at-startup flag.
 */
using System;
using System.ComponentModel;
using System.Security.Cryptography;

namespace RalleNo
{
    public class SwAddinInfoAttribute : Attribute
    {
        public bool LoadAtStartup = false;
        public string Description = "";
        public string Title = "";
    }
}
