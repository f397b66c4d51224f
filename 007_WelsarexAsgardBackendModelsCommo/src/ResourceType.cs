/*
 * Numbers resource kinds; Link and Policy are aliases carrying the same values, 2 and 3.
 */
namespace Welsarex.Asgard.Backend.Models.Common
{
    public enum ResourceType
    {
        GenericResource = 0,
        FileResource = 1,
        LinkResource = 2,
        PolicyResource = 3,
        Link = LinkResource,
        Policy = PolicyResource
    }
}
