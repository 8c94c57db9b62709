using System;
using System.Text;
using System.Data;
using System.Collections.Generic;

/// <summary>
/// Runs the path rewrite over every flagged row of the page table, in photo or media mode. The
/// result is a text log read through GetLog, and errors are reported through GetStatusMessage
/// rather than thrown.
/// </summary>
internal sealed class ProjectProcessor
{
    #region Fields (11) 

    private System.Text.StringBuilder log;
    private string basePath;
    private bool dryRun;
    private bool preValidate;
    private string newFolder;
    private string oldFolder;
    private string statusMessage;
    private DataTable pageTable;
    private PageSettings settings;
    private ConfigData project;
    private RunMode mode;

    #endregion Fields 

    #region Constructors (1) 

    public ProjectProcessor(ConfigData projeto, DataTable tabelaDDBE, PageSettings tipoProcessamento, RunMode tipoItem)
    {
        SetProject(projeto);
        SetPageTable(tabelaDDBE);
        SetSettings(tipoProcessamento);
        SetMode(tipoItem);
        log = new System.Text.StringBuilder();
    }

    #endregion Constructors 

    #region Accessors (18) 

    public ConfigData GetProject()
    {
        return project;
    }
    public void SetProject(ConfigData value)
    {
        project = value;
    }
    public DataTable GetPageTable()
    {
        return pageTable;
    }
    public void SetPageTable(DataTable value)
    {
        pageTable = value;
    }
    public PageSettings GetSettings()
    {
        return settings;
    }
    public void SetSettings(PageSettings value)
    {
        settings = value;
    }
    public RunMode GetMode()
    {
        return mode;
    }
    public void SetMode(RunMode value)
    {
        mode = value;
    }
    public string GetLog()
    {
        return log.ToString();
    }
    public bool GetPreValidate()
    {
        return preValidate;
    }
    public void SetPreValidate(bool value)
    {
        preValidate = value;
    }
    public bool GetDryRun()
    {
        return dryRun;
    }
    public void SetDryRun(bool value)
    {
        dryRun = value;
    }
    public string GetOldFolder()
    {
        return oldFolder;
    }
    public void SetOldFolder(string value)
    {
        oldFolder = value;
    }
    public string GetNewFolder()
    {
        return newFolder;
    }
    public void SetNewFolder(string value)
    {
        newFolder = value;
    }
    public string GetStatusMessage()
    {
        return statusMessage;
    }

    #endregion Accessors 

    #region Methods (7) 

    // Public Methods (1) 

    public bool Run()
    {
        // Returns false only when a directory fails. Stopping on StopRequested still writes the
        // footer and returns true. GetOldFolder and GetNewFolder must be non-null before this
        // call, because both are trimmed first.
        bool rtn = false;
        //Montando o cabeçalho do log
        AppendLog(string.Format(Strings.rg(716087296), DateTime.Now.ToString(), (GetMode() == RunMode.foto) ? Strings.rg(716090057) : Strings.rg(716089882)));
        AppendLog(string.Empty);
        //Normaliza a pasta antiga e a pasta nova.
        SetOldFolder(GetOldFolder().Trim());
        SetOldFolder(PathHelper.PathUtil.EnsureTrailingSeparator(GetOldFolder()));
        SetNewFolder(GetNewFolder().Trim());
        SetNewFolder(PathHelper.PathUtil.EnsureTrailingSeparator(GetNewFolder()));
        //Percorre o datatable com a lista de diretórios a serem processados
        foreach (System.Data.DataRow dr in GetPageTable().Rows)
        {
            // The cast needs a real bool in this column. A DBNull value throws
            // InvalidCastException instead of counting as false.
            if ((bool)dr[Strings.rg(716089716)])     //Verifica se o item deve ser processado
            {
                //Processa a lógica do item.
                if (ProcessDirectory(dr[Strings.rg(716089614)].ToString()) == false)
                    return rtn; //em caso de falha, sai do loop e retorna com false.

                //Verifica se o sistema cancelou o processamento.
                if (GetProject().StopRequested)
                    break;
            }
        }
        //Atualiza log
        AppendLog(GetProject().StopRequested ? Strings.rg(716087741) : Strings.rg(716087392));
        AppendLog(string.Empty);
        AppendLog(string.Empty);

        return true;
    }

    // Private Methods (6) 

    private bool ProcessDirectory(string diretorio)
    {
        bool rtn = false;
        // basePath is kept in a field because both link handlers build their PathMapTable from it.
        // It must be set before the link loop below runs.
        basePath = string.Format(Strings.rg(716087792), GetProject().Settings.GetRootFolderPath(), diretorio);
        List<string> linkInfos = new List<string>();

        // Media mode reads one link table per directory. Photo mode reads the fixed list below
        // plus fourteen entries for each guid returned by GetRecentFolders.
        if (GetMode() == RunMode.midia)
        {
            linkInfos.Add(string.Format(Strings.rg(716087781), basePath, diretorio));
        }
        else
        {
            // The array order is the processing order and the progress order. Each format gets
            // basePath as {0} and the directory name as {1}. Key 716087781 is also the media-mode
            // key, so photo mode visits that table too.
            int[] chaves = new int[]
            {
                716087558, 716087985, 716088046, 716087933, 716087891, 716088216,
                716088313, 716088088, 716102837, 716102884, 716102761, 716087781,
                716102720, 716103137, 716102926, 716103359, 716103388, 716103203
            };
            foreach (int chave in chaves)
                linkInfos.Add(string.Format(Strings.rg(chave), basePath, diretorio));

            //Acrescenta os itens de cada guid do projeto.
            string instrucoes = string.Empty;
            // Each guid adds the fourteen entries of AddLinkInfos, e.g. 18 fixed entries plus 3
            // guids gives 60 entries and a progress total of 60.
            foreach (string guid in GetProject().GetRecentFolders(basePath, false, DateTime.MinValue))
            {
                instrucoes = string.Format(Strings.rg(716103610), basePath, guid);
                AddLinkInfos(ref linkInfos, instrucoes, guid, diretorio);
            }
        }

        //Processa cada item, informando o progresso.
        int contador = 1;
        foreach (string linkInfo in linkInfos)
        {
            // The counter starts at 1 and is raised only after an item succeeds, so the progress
            // reads 1 of 60 for the first item and 60 of 60 for the last.
            GetProject().SetStatus(string.Format(Strings.rg(716103592), diretorio, contador.ToString(), linkInfos.Count.ToString()));
            if (GetMode() == RunMode.midia)
            {
                // One failing link ends this directory and, through Run, all remaining
                // directories. Records already updated stay written.
                if (ProcessMediaLink(linkInfo) == false)
                    return rtn;
            }
            else if (ProcessPhotoLink(linkInfo) == false)
            {
                return rtn;
            }
            contador++;

            //Verifica se o sistema cancelou o processamento.
            if (GetProject().StopRequested)
                break;
        }

        rtn = true;
        return rtn;
    }
    private void AppendLog(string linha)
    {
        log.AppendLine(linha);
    }
    private void SetStatusMessage(string value)
    {
        statusMessage = value;
    }
    private bool ProcessPhotoLink(string linkInfo)
    {
        // Rewrites the links field of each record in one table. Returns true when the table file
        // is absent, when all records are done, or when StopRequested stops the loop. Returns false
        // when the open, ImportEntries or Update fails.
        bool resultado = false;
        //Definindo/obtendo as informações do diretório de foto
        //Convenção do linkInfo: {diretorio}|{tabela}|{guid}|{criterioBusca}|{criterioAtualizacao}
        string a1Dir, sTabela, sGuidT1, sCriterioBusca, sCriterioAtualiza;

        //eDivide o linkInfo
        string[] tmpPath = linkInfo.Split('|');
        // linkInfo must split into at least five '|' fields, or indexing throws
        // IndexOutOfRangeException. Any extra fields are ignored.
        a1Dir = tmpPath[0];
        sTabela = tmpPath[1];
        sGuidT1 = tmpPath[2];
        sCriterioBusca = tmpPath[3];
        sCriterioAtualiza = tmpPath[4];

        //Verifica se o .a1 existe no diretório.
        if (System.IO.File.Exists(string.Format(Strings.rg(716102166), a1Dir)) == false)  //Se falsem retorna true pois não existem fotos para o diretório, deve seguir normalmente.
        {
            // A missing table file is not an error; the directory just has no entries of this
            // kind.
            resultado = true;
            return resultado;
        }

        //Acessando o conteúdo do arquivo .a1
        mon2kdbe.BFTableClass tB1 = new mon2kdbe.BFTableClass();
        //Tenta abrir a tabela .a1
        if (tB1.Open(a1Dir) != 0) //Diferente de zero falha ao abrir tabela
        {
            // The table never opened, so nothing needs closing here.
            SetStatusMessage(string.Format(Strings.rg(716084255), a1Dir));
            return resultado;
        }
        //Segue o processamento
        //Variáveis
        string meurl = string.Empty;        //Variável de trabalho  
        PathMapTable aRegras = new PathMapTable(GetProject(), basePath);
        bool erroAoGravarNaTabela = false;
        StringBuilder logItem;
        string logPrefixoDoItem = string.Empty;
        // RecCount is checked first because the do-while would otherwise read one record from an
        // empty table.
        if (tB1.RecCount > 0)
        {
            tB1.Top();
            do
            {
                // Lets pending UI events run between records during a long table.
                System.Windows.Forms.Application.DoEvents();
                //Verifica se o sistema cancelou o processamento.
                if (GetProject().StopRequested)
                    break;
                // The prefix is rebuilt for each record, so each log line carries that record's
                // own value of the sTabela field.
                logPrefixoDoItem = string.Format(Strings.rg(716102259), (sCriterioBusca == Strings.rg(716102245)) ? Strings.rg(716102223) : Strings.rg(716102226), sCriterioAtualiza, sGuidT1, FieldReader.GetText(tB1, sTabela));
                meurl = tB1.get_LinksValue(Strings.rg(716102588));    //Obtém a url

                if (string.IsNullOrEmpty(meurl) == false)   //Se não for nula ou vazia
                {
                    // A parse failure stops the whole table and returns false. Earlier records may
                    // already be updated.
                    if (aRegras.ImportEntries(meurl) == false)  //Faz o parse da url.
                    {
                        SetStatusMessage(aRegras.Message()); 
                        erroAoGravarNaTabela = true;
                        break;
                    }

                    //Processa regra do tipo TABELA com WHERE
                    if (GetSettings() == PageSettings.sql)
                    {
                        // In sql mode records are only reported, never written.
                        if (aRegras.FindMissingFiles(out logItem, logPrefixoDoItem))
                        {
                            //Retorna para o relatório
                            AppendLog(logItem.ToString());
                        }
                    }//fim do IF do retorno Tabela com WHERE
                    else //Processa regra do tipo Postcode
                    {
                        // The record is written only when RebaseEntries returns true and this is no
                        // dry run. In a dry run the item is still logged but the table stays
                        // unchanged. logItem is always assigned, since it is an out argument.
                        if (aRegras.RebaseEntries(GetOldFolder(), GetNewFolder(), GetPreValidate(), GetDryRun(), out logItem, logPrefixoDoItem) && GetDryRun() == false)  //Se a regra retornar true, a url deve ser atualizada.
                        {
                            //Obtém a nova url corrigida
                            meurl = aRegras.DescribeEntries(); 

                            //Atualizar a tabela B1
                            tB1.set_LinksValue(Strings.rg(716102588), meurl);

                            //Verifica se foi corrimido com sucesso
                            if (tB1.Update() != 0)
                            {
                                SetStatusMessage(string.Format(Strings.rg(716102572)));
                                erroAoGravarNaTabela = true;
                                break;
                            }
                        }
                        //Retorna para o relatório
                        if (logItem.Length > 0)
                            AppendLog(logItem.ToString());
                    }//Fim do ELSE POSTCODE
                }//Fim do strings vazia ou nula
            } while (tB1.Next() != 1);
        }//fim do eof
            
        // This is also reached after a break, so the table is closed before the method returns
        // false.
        tB1.Close();
        //Verificando erros
        if (erroAoGravarNaTabela == false)
            resultado = true;

        return resultado;
    }

    private bool ProcessMediaLink(string linkInfo)
    {
        // Same flow as ProcessPhotoLink, but each record has two fields, each handled by
        // ResolveFile or RebaseFile. A missing table file returns true, and a failed open returns
        // false.
        bool rtn = false;
        //Definindo/obtendo as informações do diretório de midia
        //Convenção do linkInfo: {diretorio}|{tabela}|{guid}|{criterioBusca}|{criterioAtualizacao}
        string a1Dir, sTabela, sGuidT1, sCriterioBusca, sCriterioAtualiza;

        //Divide o linkInfo
        string[] tmpPath = linkInfo.Split('|');
        a1Dir = tmpPath[0];
        sTabela = tmpPath[1];
        sGuidT1 = tmpPath[2];
        sCriterioBusca = tmpPath[3];
        sCriterioAtualiza = tmpPath[4];

        //Verifica se o .a1 existe no diretório.
        if (System.IO.File.Exists(string.Format(Strings.rg(716102166), a1Dir)) == false)  //Se falsem retorna true pois não existem fotos para o diretório, deve seguir normalmente.
        {
            rtn = true;
            return rtn;
        }

        //Acessando o conteúdo do arquivo .a1
        mon2kdbe.BFTableClass tB1 = new mon2kdbe.BFTableClass();
        //Tenta abrir a tabela .a1
        if (tB1.Open(a1Dir) != 0) //Diferente de zero falha ao abrir tabela
        {
            SetStatusMessage(string.Format(Strings.rg(716084255), a1Dir));
            return rtn;
        }

        //Variáveis
        string sCampoValor = string.Empty;              //Variável de trabalho  
        string sValorOriginalACampo = string.Empty;		//Variável de trabalho  
        PathMapTable aRegras = new PathMapTable(GetProject(), basePath);                  //Cria instância da classe de regras.
        bool erroAoGravarNaTabela = false;          //Variável de controle para futuras atualizações na tabela
        string logItem;
        string logPrefixoDoItem = string.Empty;
        if (tB1.RecCount > 0)
        {
            tB1.Top();
            do
            {
                System.Windows.Forms.Application.DoEvents();
                //Verifica se o sistema cancelou o processamento.
                if (GetProject().StopRequested)
                    break;
                logPrefixoDoItem = string.Format(Strings.rg(716102259), (sCriterioBusca == Strings.rg(716102245)) ? Strings.rg(716102223) : Strings.rg(716102226), sCriterioAtualiza, sGuidT1, FieldReader.GetText(tB1, sTabela));

                //Processa os dois campos, nessa ordem.
                for (int i = 1; i <= 2; i++)
                {
                    // Field 1 is handled before field 2. A failed Update leaves this for loop and
                    // then the do-while, as in ProcessPhotoLink.
                    sValorOriginalACampo = (i == 1) ? Strings.rg(716102442) : Strings.rg(716102459);    //campo de trabalho.
                    sCampoValor = FieldReader.GetText(tB1, sValorOriginalACampo);         //Obtém o valor do campo.                        
                    if (String.IsNullOrEmpty(sCampoValor) == false)   //Se não for nula ou vazia
                    {
                        if (GetSettings() == PageSettings.sql)
                        {
                            if (aRegras.ResolveFile(sCampoValor, out logItem, logPrefixoDoItem))
                            {
                                //Retorna para o relatório
                                AppendLog(logItem);
                            }
                        }//fim do IF do retorno Tabela com WHERE
                        else //Processa regra do tipo Postcode
                        {
                            // RebaseFile changes sCampoValor in place. set_Value then stores that
                            // new value under the same field name it was read from.
                            if (aRegras.RebaseFile(ref sCampoValor, GetOldFolder(), GetNewFolder(), GetPreValidate(), GetDryRun(), out logItem, logPrefixoDoItem) && GetDryRun() == false)  //Se a regra retornar true, o valor deve ser atualizado.
                            {
                                tB1.set_Value(sValorOriginalACampo, sCampoValor);

                                //Verifica se foi corrimido com sucesso
                                if (tB1.Update() != 0)
                                {
                                    SetStatusMessage(string.Format(Strings.rg(716102572)));
                                    erroAoGravarNaTabela = true;
                                    break;
                                }
                            }
                            //Retorna para o relatório
                            if (logItem.Length > 0)
                                AppendLog(logItem.ToString());
                        }//Fim do else que processa postcode
                    }//Fim do IF string não é vazia...
                }//Fim do for que trata os dois campos
                if (erroAoGravarNaTabela)
                    break;
            } while (tB1.Next() != 1);
        }//fim do eof

        tB1.Close();
        //Verificando erros
        if (erroAoGravarNaTabela == false)
            rtn = true;

        return rtn;
    }
    /// <summary>
    /// Adds fourteen entries for one guid. Each format gets the instructions as {0}, the directory
    /// as {1} and the guid as {2}.
    /// </summary>
    private void AddLinkInfos(ref System.Collections.Generic.List<string> linkInfos, string instrucoes, string guid, string diretorio)
    {
        linkInfos.Add(string.Format(Strings.rg(716103575), instrucoes, diretorio, guid));
        linkInfos.Add(string.Format(Strings.rg(716103643), instrucoes, diretorio, guid));
        linkInfos.Add(string.Format(Strings.rg(716103436), instrucoes, diretorio, guid));
        linkInfos.Add(string.Format(Strings.rg(716103506), instrucoes, diretorio, guid));
        linkInfos.Add(string.Format(Strings.rg(716101805), instrucoes, diretorio, guid));
        linkInfos.Add(string.Format(Strings.rg(716101880), instrucoes, diretorio, guid));
        linkInfos.Add(string.Format(Strings.rg(716101688), instrucoes, diretorio, guid));
        linkInfos.Add(string.Format(Strings.rg(716101721), instrucoes, diretorio, guid));
        linkInfos.Add(string.Format(Strings.rg(716102056), instrucoes, diretorio, guid));
        linkInfos.Add(string.Format(Strings.rg(716102140), instrucoes, diretorio, guid));
        linkInfos.Add(string.Format(Strings.rg(716101909), instrucoes, diretorio, guid));
        linkInfos.Add(string.Format(Strings.rg(716102318), instrucoes, diretorio, guid));
        linkInfos.Add(string.Format(Strings.rg(716102390), instrucoes, diretorio, guid));
        linkInfos.Add(string.Format(Strings.rg(716102200), instrucoes, diretorio, guid));
    }

    #endregion Methods 
}
