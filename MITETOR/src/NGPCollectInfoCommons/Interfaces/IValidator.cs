/*
 * Checks one item; the model facade treats false as a failed send.
 */
namespace MITETOR.NGPCollectInfoCommons.Interfaces
{
    public interface IValidator<T>
    {
        bool Validate( T validationItem );
    }
}
