/*
 * Holds a named string value plus a delay field, with no behavior of its own.
 */
using System;


using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml.Schema;


using System.Security;
using System.Security.Cryptography;
using System.Runtime;

using System.ComponentModel.Design;

	public class variable {
		public String name;
		public String value;
		/// <summary>
		/// ValueType is a reference type, so any struct stored here is boxed, and null is allowed.
		/// </summary>
		public ValueType delay;
	}
