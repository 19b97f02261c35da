/*
 * Describes a component type by reflection and saves or loads lists of such descriptions as XML.
 * LoadFromType fills the properties from a type's attributes, its assembly and its interfaces.
 * Save wraps an array in RegisteredComponentSettings and serializes it, stamping a file with the
 * first component's assembly write time. Load reads the array back and uses that stamp to report
 * whether the file still matches the assembly. CopyFrom moves every property from any
 * IRegisteredComponent, including those left out of the XML, which lets callers rebuild results as
 * their own subclass.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Xml;
using System.Xml.Serialization;
using System.Security.Policy;
using GaldaVel.Properties;
using GaldaVel.Diagnostics;
using GaldaVel.Runtime;

namespace GaldaVel.ComponentModel
{
	public class RegisteredComponent : SerializableObject, IRegisteredComponent
    {
        /// <summary>
        /// Argument name handed to the validator, so a failed check names the "type" parameter.
        /// </summary>
        private const String ArgType = "type";

        public RegisteredComponent()
        {
            // A new instance starts with an empty Attributes object rather than null; the private
            // setter is otherwise reached only by OnCopyFrom.
            Attributes = new Attributes();
        }

        public String Name { get; set; }

        public String Description { get; set; }
        
        public String Location { get; set; }

        public String AssemblyQualifiedName { get; set; }

        public StartupMode StartupMode { get; set; }

        public String StartupPath { get; set; }

        public String[] Implements { get; set; }

        public String[] DependentOn { get; set; }

        public Attributes Attributes { get; private set; }

        /// <summary>
        /// Evidence and Permissions are not written to the XML, so components read back by Load
        /// hold null here until something sets them.
        /// </summary>
        [XmlIgnore]
        public Evidence Evidence { get; set; }

        [XmlIgnore]
        public PermissionSet Permissions { get; set; }

        /// <summary>
        /// Public entry point that defers to the virtual OnLoadFromType; the inspector keeps a
        /// component only when this returns true.
        /// </summary>
        public Boolean LoadFromType(Type type)
        {
            return OnLoadFromType(type);
        }

        protected virtual Boolean OnLoadFromType(Type type)
        {
            using (new DiagnosisBlock("RegisteredComponent::OnLoadFromType", DiagnosticsCategory.Component.Default))
            {
                using (var validator = new ValidationBlock())
                {
                    // The type must be assignable to IComponent before any of its attributes are
                    // read.
                    validator.IsAssignable(ArgType, type, typeof(IComponent));
                }

                // Get Name
                var nameAttributes = (XmlTypeAttribute[])type.GetCustomAttributes(typeof(XmlTypeAttribute), true);
                // An XmlType name takes precedence over the CLR name; for example,
                // [XmlType("Mailer")] on class SmtpMailer gives Name "Mailer", and without the
                // attribute Name is "SmtpMailer".
                if (nameAttributes.Length > 0)
                    Name = nameAttributes[0].TypeName;
                else Name = type.Name;

                // Get Description
                var descAttributes = (System.ComponentModel.DescriptionAttribute[])type.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), true);
                // With no DescriptionAttribute the property keeps its current value, which is null
                // on a fresh instance.
                if (descAttributes.Length > 0)
                    Description = descAttributes[0].Description;

                // Get Location
                Location = type.Assembly.Location;
                // The full assembly-qualified name is kept so the type can later be resolved again
                // with Type.GetType.
                AssemblyQualifiedName = type.AssemblyQualifiedName;

                // Get StartupMode
                var startupModeAttributes = (StartupModeAttribute[])type.GetCustomAttributes(typeof(StartupModeAttribute), true);
                // Without a StartupModeAttribute, StartupMode keeps its current value, the enum's
                // zero value on a fresh instance.
                if (startupModeAttributes.Length > 0)
                    StartupMode = startupModeAttributes[0].StartupMode;

                // Get StartupPath
                StartupPath = Path.GetDirectoryName(type.Assembly.Location);

                // Get Dependencies
                var implementsList = new List<String>();
                // The type's own name goes in first and every interface from GetInterfaces
                // follows, inherited ones included. A filter on either the class name or any
                // interface name can therefore match.
                implementsList.Add(type.AssemblyQualifiedName);
                foreach (Type interfaceType in type.GetInterfaces())
                {
                    implementsList.Add(interfaceType.AssemblyQualifiedName);
                }
                Implements = implementsList.ToArray();

                var dependentList = new List<String>();
                // Inherited DependentComponentAttribute instances count too, because the inherit
                // argument is true.
                foreach (DependentComponentAttribute attribute in type.GetCustomAttributes(typeof(DependentComponentAttribute), true))
                {
                    dependentList.Add(attribute.DependentType.AssemblyQualifiedName);
                }
                DependentOn = dependentList.ToArray();

                // The base implementation accepts every type that passes validation; an override
                // can return false to leave a type out.
                return true;
            }
        }

        /// <summary>
        /// Writes the list to a named file, then stamps the file's last write time so
        /// Load(filename, out upToDate) can compare it against the first component's assembly.
        /// </summary>
        public static void Save<TComponent>(TComponent[] components, String filename) where TComponent : IRegisteredComponent, new()
        {
            using (var diagnosis = new DiagnosisBlock("RegisteredComponent::Save", DiagnosticsCategory.Component.Default))
            {
                using (var validator = new ValidationBlock())
                {
                    validator.NotNull("components", components);
                    validator.IsFile("filename", filename, false, false);
                }

                diagnosis.LogInformation(() => String.Format(Resources.SavingRegisteredComponents, filename));

                // File.CreateText replaces any existing file; the serializer writes to the
                // underlying stream, not through the text writer.
                using (var stream = File.CreateText(filename))
                {
                    Save<TComponent>(components, stream.BaseStream);
                }
                
                // Set the write time to that of the source assembly location.
                File.SetLastWriteTime(filename, File.GetLastWriteTime(components[0].Location));
            }
        }

        /// <summary>
        /// Wraps the array in RegisteredComponentSettings, which clones ICloneable entries, and
        /// serializes that wrapper as the XML document root.
        /// </summary>
        public static void Save<TComponent>(TComponent[] components, Stream stream) where TComponent : IRegisteredComponent, new()
        {
            using (new DiagnosisBlock("RegisteredComponent::Save", DiagnosticsCategory.Component.Default))
            {
                using (var validator = new ValidationBlock())
                {
                    validator.NotNull("components", components);
                    validator.NotNull("stream", stream);
                }

                // Serialize component list.
                var serializableObject = new RegisteredComponentSettings<TComponent>(components);
                var serializer = new XmlSerializer(typeof(RegisteredComponentSettings<TComponent>));
                serializer.Serialize(stream, serializableObject);
            }
        }

        /// <summary>
        /// The file counts as up to date only when its last write time equals that of the first
        /// component's library, as Save stamped it (to the millisecond: a file system may keep
        /// finer times than a stamp can set). If the library is rebuilt, or the file is empty,
        /// upToDate is false and the caller re-inspects the library.
        /// </summary>
        public static TComponent[] Load<TComponent>(String filename, out Boolean upToDate) where TComponent : IRegisteredComponent, new()
        {
            using (var diagnosis = new DiagnosisBlock("RegisteredComponent::Load", DiagnosticsCategory.Component.Default))
            {
                using (var validator = new ValidationBlock())
                {
                    validator.IsFile("filename", filename, true, false);
                }

                diagnosis.LogInformation(() => String.Format(Resources.LoadingRegisteredComponents, filename));

                var components = default(TComponent[]);
                
                // Load the component list.
                using (var stream = File.OpenText(filename))
                {
                    // The XmlReader is given the raw stream, so it detects the encoding from the
                    // document itself.
                    components = Load<TComponent>(stream.BaseStream);
                }

                // Determine if the component file is up to date.
                if (components != null && components.Length > 0)
                    upToDate = Math.Abs((File.GetLastWriteTime(filename) - File.GetLastWriteTime(components[0].Location)).TotalMilliseconds) < 1;
                else upToDate = false;
            
                // The result may be null or empty; in both cases upToDate was set to false above.
                return components;
            }
        }

        public static TComponent[] Load<TComponent>(Stream stream) where TComponent : IRegisteredComponent, new()
        {
            using (new DiagnosisBlock("RegisteredComponent::Load", DiagnosticsCategory.Component.Default))
            {
                using (var validator = new ValidationBlock())
                {
                    validator.NotNull("stream", stream);
                }

                // Deserialize component list.
                var serializer = new XmlSerializer(typeof(RegisteredComponentSettings<TComponent>));
                // DTDs are prohibited and no resolver is set, so a document containing a DTD is
                // rejected and no external entity is fetched.
                var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                using (var reader = XmlReader.Create(stream, readerSettings))
                {
                    // Returns the wrapper's Components array, which holds one entry for each
                    // RegisteredComponents element in the document.
                    return ((RegisteredComponentSettings<TComponent>)serializer.Deserialize(reader)).Components;
                }
            }
        }

        public void CopyFrom(object source)
        {
            OnCopyFrom(source);
        }

        /// <summary>
        /// Copies every property, including the XmlIgnore ones, from any IRegisteredComponent. A
        /// source of any other type leaves this instance unchanged without error. The inspector
        /// relies on this to turn reflection results into fresh TComponent instances.
        /// </summary>
        protected virtual void OnCopyFrom(object source)
        {
            var component = source as IRegisteredComponent;
            if (component != null)
            {
                Name = component.Name;
                Location = component.Location;
                AssemblyQualifiedName = component.AssemblyQualifiedName;
                Description = component.Description;
                StartupMode = component.StartupMode;
                StartupPath = component.StartupPath;
                Implements = component.Implements;
                DependentOn = component.DependentOn;
                // Assigning Attributes is allowed here because this code sits inside the class
                // that owns the private setter.
                Attributes = component.Attributes;
                Evidence = component.Evidence;
                Permissions = component.Permissions;
            }
        }

        /// <summary>
        /// XML root wrapper for a component list. XmlSerializer needs the public parameterless
        /// constructor below to build it when deserializing.
        /// </summary>
        public class RegisteredComponentSettings<TComponent> where TComponent : IRegisteredComponent, new()
        {
            private TComponent[] _oComponents;

            public RegisteredComponentSettings()
            {
            }

            /// <summary>
            /// ICloneable entries are stored as clones, so the list that gets serialized is a
            /// snapshot; all other entries are stored as given.
            /// </summary>
            public RegisteredComponentSettings(TComponent[] components)
            {
                var bag = new List<TComponent>();
                foreach (var oComponent in components)
                {
                    var cloneable = oComponent as ICloneable;
                    if (cloneable != null)
                        bag.Add((TComponent)cloneable.Clone());
                    else bag.Add(oComponent);
                }
                _oComponents = bag.ToArray();
            }

            /// <summary>
            /// Each component is written as its own repeated RegisteredComponents element directly
            /// under the root, with no enclosing array element.
            /// </summary>
            [XmlElement(ElementName = "RegisteredComponents")]
            public TComponent[] Components
            {
                get { return _oComponents; }
                set { _oComponents = value; }
            }
        }
    }
}
