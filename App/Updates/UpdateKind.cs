namespace App.Updates
{
    /// <summary>
    /// Tipo de carpeta de datos que prepara Updater.EnsureDataFolders: O, o cualquier otro (rama else).
    /// </summary>
    public enum UpdateKind
    {
        O,
        Otro
    }
}
