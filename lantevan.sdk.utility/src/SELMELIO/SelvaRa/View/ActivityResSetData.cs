namespace SELMELIO.SelvaRa.View
{
    /// <summary>
    /// Hands a resource chosen for a lesson activity back to the activity's tool: the tool's
    /// number, the resource's id (empty for a link), its address and title.
    /// </summary>
    public delegate void ActivityResSetData(string toolNum, string resId, string resUrl, string title);
}
