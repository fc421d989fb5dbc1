/*
 * Interface choice for the ServiceAPI, parsed case-insensitively from the ServiceApiInterface
 * setting.
 */
namespace Net2Base.DAO
{
    public enum ServiceAPIInterfaceType
    {
        DISABLED,
        LOCALHOST,
        STATIC_IP
    }
}
