using System;

namespace GaldaVel.SData.Schemas
{
	/// <summary>
	/// Describes this resource's role in a relationship. As the member comments state, Parent marks
	/// the collection of related children and Child marks the reference to the parent.
	/// </summary>
	public enum RelationshipType
	{
		/// <summary>
		/// Used to indentify the collection of a related record (child)
		/// that has a one-to-many relationship to this resource (parent).
		/// </summary>
		Parent,
		/// <summary>
		/// Used to indentify the reference of a related parent record of this resource (child).
		/// </summary>
		Child,
		/// <summary>
		/// Used to identify a link between up to two resources (one-to-one, many-to-many, etc).
		/// </summary>
		Link
	}

	/// <summary>
	/// Chooses how a schema member is shaped: an object, a collection, a simple value or an
	/// enumeration.
	/// </summary>
	public enum TypeUsage
	{
		/// <summary>
		/// A member defines a struct definition. 
		/// The member can be populated with complex members along with one or more of simple members.
		/// </summary>
		Object,
		/// <summary>
		/// A member defines a collection of members.
		/// </summary>
		Collection,
		/// <summary>
		/// A member defines a value of simple member.
		/// </summary>
		Simple,
		/// <summary>
		/// A member defines an enumeration of possible value the member can accept.
		/// </summary>
		Enumeration
	}
}
