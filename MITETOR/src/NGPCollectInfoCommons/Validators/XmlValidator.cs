/*
 * Checks XML text against a schema supplied by the schema provider: Validate uses its default
 * schema and ValidateWithSchemaUri the one for a given URI. Both load the text into an
 * XmlDocument, attach the schema and validate it, and any parse failure, validation warning or
 * validation error becomes a CollectInfoException with InvalidXml, so neither path returns false.
 */
using System;

using System.Xml;
using System.Xml.Schema;

using MITETOR.NGPCollectInfoCommons.Exceptions;
using MITETOR.NGPCollectInfoCommons.Interfaces;

namespace MITETOR.NGPCollectInfoCommons.Validators
{
	public class XmlValidator : MITETOR.NGPCollectInfoCommons.Interfaces.IXmlValidator, MITETOR.NGPCollectInfoCommons.Interfaces.IValidator<string>
	{
		private ISchemaProvider _schemaProvider;

		public XmlValidator(ISchemaProvider schemaProvider)
		{
			_schemaProvider = schemaProvider;
		}

		#region IValidator Members

		public bool Validate(string validationItem)
		{
			XmlSchema schema = _schemaProvider.DefaultSchema;
			return IsValidXml(validationItem, schema);
		}

		public bool ValidateWithSchemaUri(string xml, string schemaUri)
		{
			XmlSchema schema = _schemaProvider.SchemaWithURI(schemaUri);
			bool validatedWithSuccess = IsValidXml(xml, schema);

			if (!validatedWithSuccess)
				throw new CollectInfoException("The XML is invalid.", Data.ErrorCode.InvalidXml);

			return validatedWithSuccess;
		}

		#endregion

		/// <summary>
		/// Returns true or throws CollectInfoException with InvalidXml, and both malformed XML and
		/// schema violations throw.
		/// </summary>
		private bool IsValidXml(string xml, XmlSchema schema)
		{
			try
			{
				XmlDocument doc = new XmlDocument();
				// No external DTDs or entities are fetched while the document loads.
				doc.XmlResolver = null;
				doc.LoadXml(xml);
				// If the provider returns a null schema, this throws ArgumentNullException, which
				// the catch below does not map.
				doc.Schemas.Add(schema);
				// Validation problems go to the callback instead of throwing here; its
				// CollectInfoException passes through the catch, which handles only XmlException.
				doc.Validate(new ValidationEventHandler(ValidationCallBack));
			}
			catch (XmlException ex)
			{
				throw new CollectInfoException(ex.Message, ex, Data.ErrorCode.InvalidXml);
			}
			return true;
		}

		private static void ValidationCallBack(object sender, ValidationEventArgs args)
		{
			// Warnings fail validation as well, not only errors.
			if (args.Severity == XmlSeverityType.Warning || args.Severity == XmlSeverityType.Error)
				throw new CollectInfoException(args.Message, args.Exception, Data.ErrorCode.InvalidXml);
		}
	}
}
