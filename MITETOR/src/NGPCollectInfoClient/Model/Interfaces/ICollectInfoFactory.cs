/*
 * Produces the client model; CollectInfoFactory returns one shared instance.
 */
namespace MITETOR.NGPCollectInfoClient.Model.Interfaces
{
    public interface ICollectInfoFactory
    {
        ICollectInfoModel CreateCollectInfoModel();
    }
}
