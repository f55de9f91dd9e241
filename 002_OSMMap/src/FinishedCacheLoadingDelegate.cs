/*
 * Declares a void delegate with no parameters, a signal carrying no data.
 */
namespace OSMMap
{
    public delegate void FinishedCacheLoadingDelegate();

}
