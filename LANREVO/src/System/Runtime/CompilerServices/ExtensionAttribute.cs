/*
 * Supplies the attribute type that C# needs for extension methods.
 */
using System;
using System.Runtime.CompilerServices;

namespace System.Runtime.CompilerServices {
  internal class ExtensionAttribute : Attribute { }
}
