namespace MelsaLor
{
    /// <summary>
    /// The operating status as the status server sends it.
    /// </summary>
    public class OPStatus
    {
        public string Status { get; set; }
        public string Details { get; set; }
        public string URL { get; set; }
    }
}
