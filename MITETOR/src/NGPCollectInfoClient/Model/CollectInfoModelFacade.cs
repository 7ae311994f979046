/*
 * Runs each registered string validator over the collected info and, when all pass, hands it to
 * the service for upload; LastTimeSent is read straight from the service. A validator that returns
 * false makes Send throw a CollectInfoException with ErrorCode.Unknown. A validator may instead
 * throw its own CollectInfoException, whose error code reaches the caller unchanged.
 */
using System;
using System.Collections.Generic;
using MITETOR.NGPCollectInfoCommons.Data;
using MITETOR.NGPCollectInfoCommons.Exceptions;
using MITETOR.NGPCollectInfoClient.Model.Interfaces;

using IValidator = MITETOR.NGPCollectInfoCommons.Interfaces.IValidator<string>;
using ICollectInfoModel = MITETOR.NGPCollectInfoClient.Model.Interfaces.ICollectInfoModel;
using ICollectInfoService = MITETOR.NGPCollectInfoClient.Model.Interfaces.ICollectInfoService;
using System.Collections;

namespace MITETOR.NGPCollectInfoClient.Model
{
    public class CollectInfoModelFacade : ICollectInfoModel
    {
        private IList<IValidator> _validators = null;
        private ICollectInfoService _service = null;

        public CollectInfoModelFacade( ICollectInfoService service )
        {
            _service = service;
            _validators = new List<IValidator>();
        }

        /// <summary>
        /// A validator the list already contains is ignored, so each one runs once per Send.
        /// Registration order is the order validators run.
        /// </summary>
        public void RegisterValidator( IValidator validator )
        {
            if( !_validators.Contains( validator ) )
            {
                _validators.Add( validator );
            }
        }

        public DateTime LastTimeSent
        {
            get
            {
                if( _service == null )
                {
                    throw new CollectInfoException( "The Service was not properly initialized.", ErrorCode.Unknown );
                }
                return _service.LastTimeSent;
            }
        }

        public void Send( string info )
        {
            try
            {
                // Validation runs before the service null check, so a failing validator is
                // reported even when the service is missing.
                if( !ValidateBeforeSending( info ) )
                {
                    throw new CollectInfoException( "A registered Validator silently failed.", ErrorCode.Unknown );
                }
                if( _service == null )
                {
                    throw new CollectInfoException( "The Service was not properly initialized.", ErrorCode.Unknown );
                }
                _service.UploadCollectedInfo( info );
            }
            catch( CollectInfoException ex )
            {
                throw ex;
            }
        }

        private bool ValidateBeforeSending( string info )
        {
            try
            {
                // The first validator that returns false ends the loop and later ones are skipped.
                // With no validators registered the method returns true.
                foreach( IValidator validator in _validators )
                {
                    if( !validator.Validate( info ) )
                    {
                        return false;
                    }
                }
            }
            catch( CollectInfoException ex )
            {
                throw ex;
            }
            return true;
        }
    }
}
