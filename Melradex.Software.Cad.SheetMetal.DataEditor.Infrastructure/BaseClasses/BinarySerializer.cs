using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses
{
    /// <summary>
    /// This class contains methods to serialize and deserialize values.
    /// </summary>
    /// <remarks>
    /// Taken from http://www.codeproject.com/KB/cs/SerializeObjects.aspx and modified.
    /// Examples are following:
    /// http://www.codeproject.com/Questions/109448/What-is-BinaryFormatter-Serialization-and-Deserial.aspx
    /// http://www.codeproject.com/Questions/708490/How-to-use-SerializationBinder-as-well-as-BinaryFo.aspx
    /// http://msdn.microsoft.com/en-US/library/system.runtime.serialization.serializationbinder.aspx
    /// </remarks>
    public class BinarySerializer
    {
        /// <summary>
        /// Called to Serialize an object into a byte stream
        /// </summary>
        /// <param name="value">The object to Serialize</param>
        /// <param name="serializedByteStream">The serialized object as a byte stream.</param>
        /// <param name="errorMessage">A message in case of an error.</param>
        public static void GetSerializedValue(object value, out byte[] serializedByteStream, out string errorMessage)
        {
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            serializedByteStream = null;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                errorMessage = string.Empty;
                binaryFormatter.Serialize(memoryStream, value);
                serializedByteStream = memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Deserializes the specified byte stream back into an object.
        /// </summary>
        /// <param name="serializedByteStream">The serialized object as a byte stream.</param>
        /// <returns>The deserialized object.</returns>
        public static object GetDeserializedValue(byte[] serializedByteStream)
        {
            object value = null;

            BinaryFormatter binaryFormatter = new BinaryFormatter();
            binaryFormatter.Binder = new DeserializationBinder();

            using (MemoryStream memoryStream = new MemoryStream(serializedByteStream))
            {
                memoryStream.Position = 0;
                value = binaryFormatter.Deserialize(memoryStream);
            }

            return value;
        }

        /// <summary>Determines whether the specified values are equal to each other.</summary>
        /// <param name="stream1">The value for comparison.</param>
        /// <param name="stream2">The value for comparison.</param>
        /// <returns>true  if the values are equal, otherwise false .</returns>
        public static bool AreValuesEqual(byte[] stream1, byte[] stream2)
        {
            bool valueAreEqual;

            if (stream1 == null && stream2 == null)
            {
                valueAreEqual = true;
            }
            else if (stream1 != null && stream2 != null)
            {
                valueAreEqual = true;

                if (stream1.Length == stream2.Length)
                {
                    for (int index = 0; index < stream1.Length; index++)
                    {
                        if (stream1[index] != stream2[index])
                        {
                            valueAreEqual = false;
                            break;
                        }
                    }
                }
                else
                {
                    valueAreEqual = false;
                }
            }
            else
            {
                valueAreEqual = false;
            }

            return valueAreEqual;
        }

        #region Binder

        /// <summary>
        /// Binds only the types a stored value is made of: this product's types, primitive values,
        /// strings, generic collections, nullable values and type references.
        /// </summary>
        sealed class DeserializationBinder : SerializationBinder
        {
            /// <summary>
            /// When overridden in a derived class, controls the binding of a serialized object to a type.
            /// </summary>
            /// <param name="assemblyName">
            /// Specifies the <see cref="System.Reflection.Assembly"/> name of the serialized object.
            /// </param>
            /// <param name="typeName">
            /// Specifies the <see cref="System.Type"/> name of the serialized object.
            /// </param>
            /// <returns>
            /// The type of the object the formatter creates a new instance of.
            /// </returns>
            /// <exception cref="SerializationException">The stream names any other type.</exception>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(String.Format("{0}, {1}", typeName, assemblyName));
                if (type == null || !IsAllowed(type))
                {
                    throw new SerializationException(String.Format("The type {0} is not deserialized.", typeName));
                }

                return type;
            }

            private static bool IsAllowed(Type type)
            {
                if (type.IsArray)
                {
                    return IsAllowed(type.GetElementType());
                }

                if (type.IsGenericType && !Array.TrueForAll(type.GetGenericArguments(), IsAllowed))
                {
                    return false;
                }

                return type.IsPrimitive || type.IsEnum || type == typeof(object) || type == typeof(string)
                    || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(Guid)
                    || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
                    || type.Namespace == "System.Collections.Generic" || type.Namespace == "System.Collections.ObjectModel"
                    || type.FullName == "System.UnitySerializationHolder"
                    || type.Assembly.GetName().Name.StartsWith("Melradex.", StringComparison.Ordinal);
            }
        }

        #endregion
    }
}
