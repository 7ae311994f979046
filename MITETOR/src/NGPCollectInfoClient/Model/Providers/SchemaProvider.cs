/*
 * Supplies the default XML schema, loading it lazily on the first read of DefaultSchema and
 * keeping it in memory afterwards. A load first tries the schema cache. On a miss it downloads
 * through the service and writes the parsed result back to the cache. A missing URI or service, an
 * empty download, an unparsable document and any schema validation event all surface as a
 * CollectInfoException with ErrorCode.XmlSchemaMissing.
 */
using System;
using System.Xml;
using System.Xml.Schema;

using MITETOR.NGPCollectInfoClient.Model.Interfaces;
using MITETOR.NGPCollectInfoCommons.Exceptions;
using MITETOR.NGPCollectInfoCommons.Data;

using ISchemaProviderAlias = MITETOR.NGPCollectInfoCommons.Interfaces.ISchemaProvider;
using ISchemaConverterAlias = MITETOR.NGPCollectInfoCommons.Interfaces.ISchemaConverter;

namespace MITETOR.NGPCollectInfoClient.Model.Providers
{
    public class SchemaProvider : ISchemaProviderAlias
    {
        /// <summary>
        /// Null until the first successful load. A failed load leaves it null, so the next read of
        /// DefaultSchema tries again.
        /// </summary>
        private XmlSchema _defaultSchema = null;
        private string _defaultSchemaUri = null;

        /// <summary>
        /// The cache is optional: when it is null every load downloads and nothing is saved.
        /// </summary>
        private ISchemaCache _schemaCache = null;
        private ICollectInfoService _service = null;
        private ISchemaConverterAlias _schemaConverter = null;

        public SchemaProvider( ICollectInfoService service, ISchemaCache schemaCache, ISchemaConverterAlias schemaConverter, string defaultSchemaUri )
        {
            _service = service;
            _schemaCache = schemaCache;
            _defaultSchemaUri = defaultSchemaUri;
            _schemaConverter = schemaConverter;
        }

        #region ISchemaProvider Members

        public XmlSchema DefaultSchema
        {
            get
            {
                if( _defaultSchema == null )
                {
                    LoadDefautSchema();
                }
                return _defaultSchema;
            }
        }

        public string DefaultStringSchema
        {
            // Converts the parsed schema back to text on each read; the first read also triggers
            // the lazy load.
            get { return _schemaConverter.XmlSchemaToString( DefaultSchema ); }
        }
        
        public XmlSchema SchemaWithURI( string uri )
        {
            throw new NotSupportedException();
        }

        public string StringSchemaWithURI( string uri )
        {
            throw new NotSupportedException();
        }

        #endregion

        private void LoadDefautSchema()
        {
            // A cache hit ends the load, so nothing is downloaded or rewritten.
            if( LoadCachedDefaultSchema() )
            {
                return;
            }

            // The download must finish before caching, because CacheDefaultSchema saves the text
            // of the parsed _defaultSchema; if DownloadDefaultSchema throws, nothing is cached.
            DownloadDefaultSchema();
            CacheDefaultSchema();
        }

        private bool LoadCachedDefaultSchema()
        {
            // A missing URI throws before the cache is consulted, so it is reported even when no
            // cache is configured.
            if( string.IsNullOrEmpty( _defaultSchemaUri ) )
            {
                throw new CollectInfoException( "SchemaManager doesn't know the default schema's URI.", ErrorCode.XmlSchemaMissing );
            }

            if( _schemaCache == null )
            {
                return false;
            }

            string cachedDefaultSchema = _schemaCache.GetSchema( _defaultSchemaUri );
            if( string.IsNullOrEmpty( cachedDefaultSchema ) )
            {
                return false;
            }

            try
            {
                // A cached schema that fails to parse throws here instead of returning false, so a
                // bad cache entry does not fall through to a fresh download.
                _defaultSchema = _schemaConverter.StringToXmlSchema( cachedDefaultSchema, new ValidationEventHandler( ValidationCallBack ) );
            }
            catch( XmlException ex )
            {
                throw new CollectInfoException( "The downloaded schema is invalid.", ex, ErrorCode.XmlSchemaMissing );
            }

            return true;
        }

        private void CacheDefaultSchema()
        {
            // Skipping when nothing was loaded keeps an empty or null schema out of the cache; with
            // no cache there is nothing to save to.
            if( _schemaCache == null || _defaultSchema == null || string.IsNullOrEmpty( _defaultSchemaUri ) )
            {
                return;
            }

            // What is saved is the converter's serialization of the parsed schema, not the raw
            // downloaded text.
            _schemaCache.SaveSchema( _schemaConverter.XmlSchemaToString( _defaultSchema ), _defaultSchemaUri );
        }

        private void DownloadDefaultSchema()
        {
            if( string.IsNullOrEmpty( _defaultSchemaUri ) )
            {
                throw new CollectInfoException( "SchemaManager doesn't know the default schema's URI.", ErrorCode.XmlSchemaMissing );
            }

            if( _service == null )
            {
                throw new CollectInfoException( "SchemaManager doesn't have a reference to the service.", ErrorCode.XmlSchemaMissing );
            }

            string schema = _service.DownloadSchema( _defaultSchemaUri );

            // A null or empty download is rejected before any parsing is attempted.
            if( string.IsNullOrEmpty( schema ) )
            {
                throw new CollectInfoException( "Could not download default schema from server.", ErrorCode.XmlSchemaMissing );
            }

            try
            {
                _defaultSchema = _schemaConverter.StringToXmlSchema( schema, new ValidationEventHandler( ValidationCallBack ) );
            }
            catch( XmlException ex )
            {
                throw new CollectInfoException( "The downloaded schema is invalid.", ex, ErrorCode.XmlSchemaMissing );
            }
        }

        /// <summary>
        /// XmlSeverityType has only the Warning and Error values, so every validation event passed
        /// to this handler throws a CollectInfoException carrying that event's message and
        /// exception.
        /// </summary>
        private static void ValidationCallBack( object sender, ValidationEventArgs args )
        {
            if( args.Severity == XmlSeverityType.Warning || args.Severity == XmlSeverityType.Error )
            {
                throw new CollectInfoException( args.Message, args.Exception, ErrorCode.XmlSchemaMissing );
            }
        }
    }
}
