/*
 * Checks that collected info, measured in UTF-8 bytes, stays within a byte limit, which is 1048576
 * (1024 × 1024) by default. An oversized input never produces false: Validate throws a
 * CollectInfoException with ErrorCode.FileSizeExceeded instead, and returns true otherwise.
 */
using System.Text;

using MITETOR.NGPCollectInfoCommons.Exceptions;
using MITETOR.NGPCollectInfoCommons.Data;

using IValidator = MITETOR.NGPCollectInfoCommons.Interfaces.IValidator<string>;

namespace MITETOR.NGPCollectInfoClient.Model.Validators
{
    public class SizeValidator : IValidator
    {
        private readonly long MaxFileSizeInBytes;

        public SizeValidator()
        {
            MaxFileSizeInBytes = 1048576; // 1MB
        }

        public SizeValidator( long maxFileSizeInBytes )
        {
            MaxFileSizeInBytes = maxFileSizeInBytes;
        }

        #region IValidator<string> Members

        public bool Validate( string validationItem )
        {
            bool isOfValidSize = IsOfValidSize( validationItem );

            if( !isOfValidSize )
            {
                throw new CollectInfoException( string.Format( "The maximum file size of {0} bytes was exceeded.", MaxFileSizeInBytes ), ErrorCode.FileSizeExceeded );
            }
            return isOfValidSize;
        }

        #endregion

        private bool IsOfValidSize( string data )
        {
            // Bytes are counted, not characters. For example, 600,000 two-byte characters such as
            // "é" make 1,200,000 bytes and exceed the default limit. A size exactly equal to the
            // limit passes.
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes( data );

            if( bytes.LongLength <= MaxFileSizeInBytes )
            {
                return true;
            }
            return false;
        }
    }
}
