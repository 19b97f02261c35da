using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using GaldaVel.SData.Schemas;

namespace Examples
{
    /// <summary>
    /// contracts FILE: reads SData contract metadata, JSON (.json) or XSD (any other file), prints its resources and
    /// their properties, and the contract converted to the other form where the code supports it.
    /// </summary>
    public static class ContractsExample
    {
        public static void Run(string[] args)
        {
            var file = args.Length > 0 ? args[0] : "examples/contracts/accounts.json";
            ContractProcessor processor;
            if (Path.GetExtension(file) == ".json")
            {
                processor = new JsonMetadataContractProcessor(File.ReadAllText(file));
            }
            else
            {
                var schemas = new XmlSchemaSet();
                using (var reader = XmlReader.Create(file))
                    schemas.Add(null, reader);
                processor = new XmlSchemaContractProcessor(schemas);
            }

            foreach (var type in processor.GetAllTypes())
            {
                Console.WriteLine("{0} ({1}): collection {2}, get {3}, post {4}, put {5}, delete {6}",
                    type.Name, type.Usage, type.StorageCollectionName, type.CanGet, type.CanPost, type.CanPut, type.CanDelete);
                if (type.Usage == TypeUsage.Object)
                {
                    foreach (var property in type.GetProperties())
                        Console.WriteLine("  {0}: {1}{2}", property.Name, property.DataType.Usage == TypeUsage.Simple ? property.DataType.RuntimeType.Name : property.DataType.Name, property.IsNillable ? ", nillable" : "");
                }
            }

            Console.WriteLine(processor.GetXmlSchema(null, null, new Uri("http://localhost/sdata/app/contract/-")));
        }
    }
}
