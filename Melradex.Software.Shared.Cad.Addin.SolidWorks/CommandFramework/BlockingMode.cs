namespace Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework
{
    /// <summary>
    /// How a command waits for the commands that are running (started and not yet disposed).
    /// </summary>
    public enum BlockingMode
    {
        /// <summary>Always starts.</summary>
        None,
        /// <summary>Starts unless a command of the same definition runs.</summary>
        Independant,
        /// <summary>Starts unless another exclusive command runs.</summary>
        Exclusive
    }
}
