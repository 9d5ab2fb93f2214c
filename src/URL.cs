/// <summary>
/// Names the external pages the game links to, from its site to the store page.
/// </summary>
public enum URL
{
    Site,
    SiteRules,
    Community,
    GooglePlay
}
