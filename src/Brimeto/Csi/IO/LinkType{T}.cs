namespace Brimeto.Csi.IO
{
    /// <summary>
    /// A link type whose devices are of type <typeparamref name="T"/>.
    /// </summary>
    /// <typeparam name="T">type of the devices found on this link type.</typeparam>
    public class LinkType<T> : LinkType
    {
    }
}
