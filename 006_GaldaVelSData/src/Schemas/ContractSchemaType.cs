namespace GaldaVel.SData.Schemas
{
	/// <summary>
	/// Chooses whether the contract schema is read from XSD or from JSON metadata.
	/// </summary>
	public enum ContractSchemaType
	{
		/// <summary>
		/// Schema specification is based on XSD (schema.xml)
		/// </summary>
		Xsd,
		/// <summary>
		/// Schema specification is based on JSON (metadata.json)
		/// </summary>
		Json
	}
}
