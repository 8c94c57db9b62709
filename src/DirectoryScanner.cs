using System;
using System.Data;
using System.IO;

/// <summary>
/// Fills GetRows with one row per top-level subfolder matching the search pattern. The table must
/// already have the five columns CreateTable defines.
/// </summary>
internal sealed class DirectoryScanner
{
    #region Fields (3) 

    private string lastPath;
    private DataTable rows;
    private ConfigData project;

    #endregion Fields 

    #region Accessors (6) 

    public ConfigData GetProject()
    {
        return project;
    }
    public void SetProject(ConfigData value)
    {
        project = value;
    }
    public DataTable GetRows()
    {
        return rows;
    }
    public void SetRows(DataTable value)
    {
        rows = value;
    }
    public string GetLastPath()
    {
        return lastPath;
    }
    private void SetLastPath(string value)
    {
        lastPath = value;
    }

    #endregion Accessors 

    #region Methods (2) 

    // Public Methods (1) 

    public bool ScanDirectories()
    {
        bool resultado = false;
        //Montando o datatable contendo os diretórios da mídia a serem processados
        string[] sDirs = System.IO.Directory.GetDirectories(GetProject().Settings.GetRootFolderPath(), Strings.rg(716087536));
        //Percorre o array adicionando cada diretório
        foreach (string sDiretorio in sDirs)
        {
            System.Data.DataRow dr = GetRows().NewRow();

            // A new guid is made on every scan, so rows from separate scans never share an id.
            dr[Strings.rg(716086656)] = Guid.NewGuid();    //Cria um ID deste diretório
            FolderInfo dFoto = new FolderInfo(string.Format(Strings.rg(716087523), PathHelper.PathUtil.EnsureTrailingSeparator(sDiretorio)));
            dr[Strings.rg(716089647)] = dFoto.ReadString(Strings.rg(716087511), Strings.rg(716087348), Strings.rg(716087321));
            dr[Strings.rg(716091787)] = dFoto.ReadString(Strings.rg(716087511), Strings.rg(716087319), string.Empty);
            dFoto.Release();

            // Substring(1) drops the first character of GetLastPartWithSeparator's result. An empty
            // result throws ArgumentOutOfRangeException.
            dr[Strings.rg(716089614)] = PathHelper.PathUtil.GetLastPartWithSeparator(sDiretorio).Substring(1);
            // New rows start unflagged, and Run skips them until this column is set true.
            dr[Strings.rg(716089716)] = false;

            GetRows().Rows.Add(dr);
        }
        resultado = true;
        return resultado;
    }

    // Private Methods (1) 

    private void CreateTable()
    {
        // Column names and types here must match what ScanDirectories writes and what Run reads.
        SetRows(new DataTable());
        GetRows().Columns.Add(Strings.rg(716086656), typeof(Guid));
        GetRows().Columns.Add(Strings.rg(716089647), typeof(string));
        GetRows().Columns.Add(Strings.rg(716091787), typeof(string));
        GetRows().Columns.Add(Strings.rg(716089614), typeof(string));
        GetRows().Columns.Add(Strings.rg(716089716), typeof(bool));
    }

    #endregion Methods 
}
