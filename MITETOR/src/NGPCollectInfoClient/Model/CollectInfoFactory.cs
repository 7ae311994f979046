/*
 * Builds the client model once and returns that same instance on every later call, because it is
 * held in a static field shared by all factory objects. Settings come from a config file next to
 * the executing assembly. The service proxy, the property cache and the schema cache are then
 * wired around one user-and-assembly isolated store. Send runs its validators in a fixed order:
 * the internet connection check, then size, then XML schema validation. The schema check loads its
 * schema lazily through the same service proxy.
 */
using System;
using System.Reflection;
using System.IO;
using System.IO.IsolatedStorage;

using MITETOR.NGPCollectInfoCommons.Exceptions;
using MITETOR.NGPCollectInfoCommons.Interfaces;
using MITETOR.NGPCollectInfoCommons.Data;
using MITETOR.NGPCollectInfoClient.Model.Interfaces;
using MITETOR.NGPCollectInfoClient.Model.Data;

using ICollectInfoService = MITETOR.NGPCollectInfoClient.Model.Interfaces.ICollectInfoService;
using ICollectInfoModel = MITETOR.NGPCollectInfoClient.Model.Interfaces.ICollectInfoModel;
using ICollectInfoFactory = MITETOR.NGPCollectInfoClient.Model.Interfaces.ICollectInfoFactory;
using IStorageAdapter = MITETOR.NGPCollectInfoCommons.Interfaces.IStorageAdapter;
using ISerializationHelper = MITETOR.NGPCollectInfoCommons.Interfaces.ISerializationHelper;
using IZipEncoder = MITETOR.NGPCollectInfoCommons.Interfaces.IZipEncoder;
using IValidator = MITETOR.NGPCollectInfoCommons.Interfaces.IValidator<string>;
using ISchemaProvider = MITETOR.NGPCollectInfoCommons.Interfaces.ISchemaProvider;
using ISchemaConverter = MITETOR.NGPCollectInfoCommons.Interfaces.ISchemaConverter;
using ISecureConnectionValidator = MITETOR.NGPCollectInfoClient.Model.Interfaces.ISecureConnectionValidator;
using IRequestRateValidator = MITETOR.NGPCollectInfoClient.Model.Interfaces.IRequestRateValidator;

namespace MITETOR.NGPCollectInfoClient.Model
{
    public class CollectInfoFactory : ICollectInfoFactory
    {
        private readonly string PropertyCacheFilename = "PropertyCache.xml";
        private readonly string ConfigFilename = "FenneTo.config";
        private readonly string ApplicationId = "YOUR_APPLICATION_ID";

        /// <summary>
        /// Static, so a second call on any factory instance skips config reading and all wiring.
        /// </summary>
        private static ICollectInfoModel _collectInfoModel = null;

        #region ICollectInfoFactory Members

        public ICollectInfoModel CreateCollectInfoModel()
        {
            if( _collectInfoModel == null )
            {
                IConfigReader configReader = CreateConfigReader();

                // Each entry is read as text. A missing RequestRateValidatorDisabled value becomes
                // false through Convert.ToBoolean, while any text other than True or False throws
                // a FormatException.
                string defaultSchemaUri = configReader.GetValueForEntry( ConfigurationEntry.DefaultSchemaURI );
                // The service URL is the proxy's endpoint. The default schema URI goes to both the
                // proxy and the schema provider.
                string proxyUri = configReader.GetValueForEntry( ConfigurationEntry.ServiceURL );

                // Because we cannot initialize it from Java Script via COM
                bool disableRequestRateValidator = Convert.ToBoolean( configReader.GetValueForEntry( ConfigurationEntry.RequestRateValidatorDisabled ) );

                // Common utilities
                IStorageAdapter storageAdapter = new NGPCollectInfoCommons.IO.IsolatedStorageAdapter( IsolatedStorageScope.User | IsolatedStorageScope.Assembly );
                // The isolated storage adapter above is shared by the property cache and the
                // schema cache, so both write into the same per-user, per-assembly store.
                ISerializationHelper serializationHelper = new NGPCollectInfoCommons.Tools.SerializationHelper();

                // Cache
                IPropertyCache propertyCache = new Cache.PropertyCache( storageAdapter, serializationHelper, PropertyCacheFilename );

                // Compression
                IZipEncoder zipEncoder = new NGPCollectInfoCommons.Tools.GZipEncoder();

                // Service
                ICollectInfoService collectInfoService = new Web.CollectInfoServiceProxy( proxyUri, ApplicationId, propertyCache, zipEncoder, defaultSchemaUri );

                // Configuring validator for service
                IRequestRateValidator requestRateValidator = new Validators.RequestRateValidator();
                // The secure connection check is always attached to the proxy. The rate check is
                // attached only when the config does not disable it.
                ISecureConnectionValidator secureConnectionValidator = new Validators.SecureConnectionValidator();
                ( collectInfoService as Web.CollectInfoServiceProxy ).SecureConnectionValidator = secureConnectionValidator;

                if( !disableRequestRateValidator )
                {
                    ( collectInfoService as Web.CollectInfoServiceProxy ).RequestRateValidator = requestRateValidator;
                }

                // The facade exists before its validators are registered. Registration order below
                // is execution order in Send, so a missing internet connection is reported before
                // any size or schema error.
                _collectInfoModel = new CollectInfoModelFacade( collectInfoService );

                // Cache for schema
                ISchemaCache schemaCache = new Cache.SchemaCache( storageAdapter );

                // Schema provider
                ISchemaProvider schemaProvider = new Providers.SchemaProvider( collectInfoService, schemaCache, new NGPCollectInfoCommons.Tools.SchemaConverter(), defaultSchemaUri );

                // Validators
                IValidator internetConnectionValidator = new Validators.InternetConnectionValidator();
                IValidator sizeValidator = new Validators.SizeValidator();
                // The XML validator receives the schema provider, which downloads or reads the
                // default schema from the cache on first use, not here.
                IValidator xmlValidator = new NGPCollectInfoCommons.Validators.XmlValidator( schemaProvider );

                // Registering Validators
                ( _collectInfoModel as CollectInfoModelFacade ).RegisterValidator( internetConnectionValidator );
                ( _collectInfoModel as CollectInfoModelFacade ).RegisterValidator( sizeValidator );
                ( _collectInfoModel as CollectInfoModelFacade ).RegisterValidator( xmlValidator );
            }
            return _collectInfoModel;
        }

        #endregion

        /// <summary>
        /// Reads settings through a PropertyCache over the config file's full path. It uses a plain
        /// file system adapter, not isolated storage, so the config lives beside the assembly.
        /// </summary>
        private IConfigReader CreateConfigReader()
        {
            string assemblyPath = Assembly.GetExecutingAssembly().Location;
            // Replacing the file name with an empty string leaves the directory with its trailing
            // separator, so the config file name can be appended directly.
            assemblyPath = assemblyPath.Replace( Path.GetFileName( assemblyPath ), "" );

            string configFilenameWithPath = string.Format( "{0}{1}", assemblyPath, ConfigFilename );

            IStorageAdapter storageAdapter = new NGPCollectInfoCommons.IO.FileSystemStorageAdapter();
            ISerializationHelper serializationHelper = new NGPCollectInfoCommons.Tools.SerializationHelper();

            IPropertyCache propertyCache = new Cache.PropertyCache( storageAdapter, serializationHelper, configFilenameWithPath );

            IConfigReader configReader = new Tools.ConfigReader( propertyCache );

            return configReader;
        }
    }
}
