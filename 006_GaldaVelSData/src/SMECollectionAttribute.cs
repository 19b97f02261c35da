/*
 * Lets a payload class name its root collection and resolves that name for each payload type.
 * Results are cached per type in a ConcurrentDictionary; GetOrAdd may run the lookup more than
 * once under contention, but every run gives the same name.
 */
using System;
using System.Collections.Concurrent;
using System.Xml.Serialization;
using GaldaVel.Diagnostics;

namespace GaldaVel.SData
{
    /// <summary>
    /// Used to optionally specify the root collection name for a type be serialized.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class SMECollectionAttribute : Attribute
    {
        public SMECollectionAttribute(string collectionName)
        {
            this.CollectionName = collectionName;
        }

        public string CollectionName { get; set; }

        private static ConcurrentDictionary<Type, string> _rootCollections = new ConcurrentDictionary<Type, string>();

        public static string GetRootCollection<TPayload>()
        {
            var payloadType = typeof(TPayload);
            return _rootCollections.GetOrAdd(payloadType, (t) => { return TypeToRootCollection(t); });
        }

        private static string TypeToRootCollection(Type type)
        {
            // Passing true also finds the attribute on base classes, so a subclass without its own
            // attribute takes its base's collection name.
            var attributes = type.GetCustomAttributes(typeof(SMECollectionAttribute), true);
            if (attributes != null && attributes.Length > 0)
            {
                var attr = (SMECollectionAttribute)attributes[0];
                if (!string.IsNullOrEmpty(attr.CollectionName))
                {
                    return attr.CollectionName;
                }
            }

            // With no attribute or an empty name the CLR type name is used, so a class Invoice
            // gives Invoice.
            return type.Name;
        }
    }
}
