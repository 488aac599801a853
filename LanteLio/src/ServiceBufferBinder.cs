using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;

namespace LanteLio
{
    /// <summary>
    /// Limits the deserialisation of the web services' buffers (BinaryFormatter streams that cross the network) to the
    /// types they carry: those of the vendor's assemblies (LANREVO, LanteLio), primitives, string, decimal, DateTime,
    /// Guid, ArrayList, Bitmap and Color, and arrays and List&lt;&gt; of these. Any other type name throws instead of
    /// being resolved, so no unexpected object is built.
    /// </summary>
    public sealed class ServiceBufferBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type lType = Type.GetType(typeName + ", " + assemblyName, false);
            if (lType != null && IsCarried(lType))
            {
                return lType;
            }
            throw new SerializationException("Unexpected type in a service buffer: " + typeName);
        }

        private static bool IsCarried(Type pType)
        {
            if (pType.IsArray)
            {
                return IsCarried(pType.GetElementType());
            }
            if (pType.IsGenericType)
            {
                return pType.GetGenericTypeDefinition() == typeof(List<>) && IsCarried(pType.GetGenericArguments()[0]);
            }
            string lAssembly = pType.Assembly.GetName().Name;
            return lAssembly == "LANREVO" || lAssembly == "LanteLio" || pType.IsPrimitive || pType == typeof(string) || pType == typeof(decimal)
                || pType == typeof(DateTime) || pType == typeof(Guid) || pType == typeof(ArrayList) || pType == typeof(Bitmap) || pType == typeof(Color);
        }
    }
}
