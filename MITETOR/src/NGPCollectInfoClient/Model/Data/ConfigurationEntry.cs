/*
 * Names the config reader's settings: service URL, default schema URI, rate-check switch.
 */
namespace MITETOR.NGPCollectInfoClient.Model.Data
{
    public enum ConfigurationEntry
    {
        ServiceURL,
        DefaultSchemaURI,
        RequestRateValidatorDisabled
    }
}
