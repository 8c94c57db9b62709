/*
 * Splits a semicolon-separated assignment string into rows of a DataTable, marks which rows are
 * local file or directory paths, and can move those paths from one root to another before joining
 * the rows back into a string. ImportEntries fills the table. FindMissingFiles, RebaseEntries and
 * DescribeEntries then read or change its rows. ToAbsolutePath and ToRelativePath swap root tokens
 * with real folders, so Settings and RootPath must be set before any method that resolves a path.
 * RebaseFile and ResolveFile work on a single path string and do not touch the table.
 */
using System;
using System.Windows.Forms;
using System.Web;
using System.Data;
using System.Text;
using System.IO;

sealed class PathMapTable {
 // свойства
 Updater pmConfiguration;// конфиг
 public Updater Settings { get { return pmConfiguration; } set { pmConfiguration=value; } }
 /// <summary>
 /// One row per semicolon-separated item, with the columns built in
 /// InitSemicolonSeparatedAssignments.
 /// </summary>
 DataTable pmSemicolonSeparatedAssignments;// разрезанное на части присваивание для быстрой работы
 public DataTable Table { get { return pmSemicolonSeparatedAssignments; } set { pmSemicolonSeparatedAssignments=value; } }
 string pmRootPath;// корень проекта
 public string RootPath { get { return pmRootPath; } set { pmRootPath=value; } }
 string pmMessage;// сообщение
 public string Message { get { return pmMessage; } private set { pmMessage=value; } }
 //--------------------------------------------------------------------------------
 public PathMapTable() {
   // The table has to exist before ImportEntries clears it, so every constructor builds it first.
   InitSemicolonSeparatedAssignments();
 }
 public PathMapTable(Updater Configuration, string ProjectRootPath) : this() {
   Settings=Configuration;
   RootPath=ProjectRootPath;
 }
 #region NClientTripple
 /// <summary>
 /// обработать присваивание
 /// </summary>
 /// <param name="AssignmentStr">присваивание</param>
 public bool ImportEntries(string AssignmentStr) {
   bool Result=false;
   // очистка
   Table.Clear();
   // The table is cleared before this check, so empty input leaves no rows and still returns true.
   if (string.IsNullOrEmpty(AssignmentStr)) {
     Result=true;
     return Result; // если пусто, то ничего не делаем
   }
   // Split keeps empty pieces, so "a;" gives two rows; the empty one has no space, gets an empty
   // Type and is not local.
   string[] Array=AssignmentStr.Split(';');
   foreach (string Item in Array) {
     DataRow NewRow = Table.NewRow();
     NewRow["Original"]=Item;
     // прочесть тип
     int IndexOf = Item.IndexOf(" ");
     // The type is everything up to the first space plus one more character, lowercased: for "ab
     // cdef" the space is at index 2 and the type is "ab c". If the space is the last character,
     // Substring runs past the end and throws.
     string AssignmentType = IndexOf >= 0 ? Item.Substring(0, IndexOf + 2).ToLower() : string.Empty;
     NewRow["Type"] = AssignmentType;
     bool IsLocal=false;
     if (AssignmentType==Const.Assignment.HarddiskFile ||
        AssignmentType==Const.Assignment.OldHarddiskArchive ||
        AssignmentType==Const.Assignment.LocalDirectory ||
        AssignmentType==Const.Assignment.OldHarddiskDirectory)
      if (!Item.Contains(Const.Assignment.RootingSymbol)) // ? это локальное присваивание ?
         IsLocal=true;
     NewRow["IsLocal"] = IsLocal;
     // загрузить локальный корень
     if (IsLocal) NewRow["LocalPath"]=Item.Substring(AssignmentType.Length); else NewRow["LocalPath"]=string.Empty;
     Table.Rows.Add(NewRow);
   } // foreach
   Result=true;
   return Result;
 }
 #endregion
 #region NUtilities
  /// <summary>
  /// переделать относительный путь в абсолютный
  /// </summary>
  /// <param name="Path">путь</param>
  public string ToAbsolutePath(string Path) {
    string Result=Path;
    // The local root token is replaced first and the global token second. ToRelativePath undoes
    // the two steps in reverse order.
    Result=PathHelper.PathUtil.SubstString(Result,Const.Assignment.LocalRootToken,Settings.Settings.GetRootFolderPath());
    Result=PathHelper.PathUtil.SubstString(Result,Const.Assignment.GlobalRootToken,RootPath);
    return Result;
  }

  /// <summary>
  /// обратная функция к ToAbsolutePath
  /// </summary>
  /// <param name="Path">путь</param>
  public string ToRelativePath(string Path) {
    string Result = Path;
    // Folders are turned back into tokens, so a path outside both roots comes back unchanged.
    Result=PathHelper.PathUtil.SubstString(Result, Settings.Settings.GetRootFolderPath(), Const.Assignment.LocalRootToken);
    Result=PathHelper.PathUtil.SubstString(Result, RootPath, Const.Assignment.GlobalRootToken);
    return Result;
  }

 /// <summary>
 /// проверить правильность локальных присвоений
 /// </summary>
 /// <param name="FileName">имя файла</param>
 /// <param name="Message">сообщение</param>
 /// <param name="HumanName">название присваивания</param>
 public bool ResolveFile(string FileName,/**/ out string Message, string HumanName) {
  bool Result=false;
  Message=string.Empty;
  string RootedFileName=ToAbsolutePath(FileName);
  // A missing file is reported only through Message. Both branches return true.
  if (System.IO.File.Exists(RootedFileName)==false) {
    Message=string.Format(Const.Messages.AssignmentIsPointingToNoFile,HumanName,RootedFileName);
    Result=true;
  } else Result=true;
  return Result;
 }

 /// <summary>
 /// открепиться
 /// </summary>
 /// <param name="Assignment">присваивание</param>
 /// <param name="RootHead">головка, которая будет изменена</param>
 /// <param name="NewRootHead">новая головка</param>
 /// <param name="Message">сообщение об изменениях</param>
 public bool RebaseFile(ref string Assignment, string RootHead, string NewRootHead, bool WeMustPreValidate, bool uiShowModal, out string Message, string AssignmentHumanName) {
  bool Result=false;
  Message=string.Empty;
  string OldRootedFileName=ToAbsolutePath(Assignment);
  string RootedFileName=string.Empty;
  bool Valid=false;
  // The prefix match ignores case. A path outside RootHead returns false with an empty Message and
  // leaves Assignment as it was.
  if (OldRootedFileName.ToLower().StartsWith(RootHead.ToLower())) {
    // The part after RootHead is joined to NewRootHead. With RootHead "C:\Old", the path
    // "C:\Old\x.dll" leaves "\x.dll".
    RootedFileName=string.Format(Const.Assignment.PathFormat,NewRootHead,OldRootedFileName.Substring(RootHead.Length));
    if (WeMustPreValidate==true) {
      // When pre-validation finds no target file, Assignment stays unchanged, Result stays false
      // and Message explains why.
      if (System.IO.File.Exists(RootedFileName)) Valid=true; else
        Message=string.Format(Const.Messages.CantReroot_FileNotFound,AssignmentHumanName,OldRootedFileName,RootedFileName);
    } else Valid=true;
    if (Valid) {
      // The new path is stored in token form, so later calls to ToAbsolutePath resolve it again
      // against the current roots.
      Assignment=ToRelativePath(RootedFileName);
      Message=string.Format(Const.Messages.ChangedAssignment,
        uiShowModal ? Const.Messages.ChangedAssignment_ModalPrefix : string.Empty,
        AssignmentHumanName,
        OldRootedFileName,
        uiShowModal ? Const.Messages.ChangedAssignment_Modal : Const.Messages.ChangedAssignment_NonModal,
        RootedFileName);
      Result=true;
    }
  }
  return Result;
 }
 #region NUnroot
   /// <summary>
   /// проверить корректность (на превалидацию).
   /// </summary>
   /// <param name="eSb">отчет об ошибках</param>
   /// <param name="HumanName">название присваивания</param>
   /// <returns>true, если найдены отсутствующие файлы</returns>
 public bool FindMissingFiles(out System.Text.StringBuilder eSb, string HumanName) {
   bool Result = false;
   eSb=new StringBuilder();
   string RootedFileName=string.Empty;
   foreach (DataRow Row in Table.Rows) {
     if ((bool)Row["IsLocal"]) {
       // Only local rows are checked. Each missing file adds one line to eSb, and one miss is
       // enough to return true.
       RootedFileName=ToAbsolutePath(Row["LocalPath"].ToString());
       if (!System.IO.File.Exists(RootedFileName)) {
         eSb.AppendLine(string.Format(Const.Messages.LocalAssignmentFileNotFound,HumanName,RootedFileName));
         Result=true;
       }
     }
   }
   return Result;
 }
 /// <summary>
 /// двинуть все локальные присваивания на новое место
 /// </summary>
 /// <param name="RootHead">головка, которая будет изменена</param>
 /// <param name="NewRootHead">новая головка</param>
 /// <param name="uiShowModal">выдать модальное окно?</param>
 /// <param name="eSb">отчет об изменениях и ошибках</param>
 /// <returns></returns>
 public bool RebaseEntries(string RootHead, string NewRootHead, bool WeMustPreValidate, bool uiShowModal,/**/ out System.Text.StringBuilder eSb, string HumanName) {
   bool Result = false;
   eSb=new StringBuilder();
   string OldRootedFileName=string.Empty;
   string RootedFileName=string.Empty;
   bool Valid=false;
   foreach (DataRow Row in Table.Rows) {
     // Valid is reset for each row so that the previous row's outcome does not carry over.
     Valid=false;
     if ((bool)Row["IsLocal"]) {
       OldRootedFileName=ToAbsolutePath(Row["LocalPath"].ToString());
       if (OldRootedFileName.ToLower().StartsWith(RootHead.ToLower())) {
         RootedFileName=string.Format(Const.Assignment.PathFormat,NewRootHead,OldRootedFileName.Substring(RootHead.Length));
         if (WeMustPreValidate) {
           if (System.IO.File.Exists(RootedFileName)) Valid=true; else
             eSb.AppendLine(string.Format(Const.Messages.CantRerootEntry_FileNotFound,HumanName,OldRootedFileName,RootedFileName));
         } else Valid=true;
         if (Valid) {
           Row.BeginEdit();
           Row["LocalPath"]=ToRelativePath(RootedFileName);
           // The row's change is committed at once, so the table does not keep the row as
           // modified.
           Row.AcceptChanges();
           eSb.AppendLine(string.Format(Const.Messages.ChangedEntry,
             uiShowModal ? Const.Messages.ChangedAssignment_ModalPrefix : string.Empty,
             HumanName,
             OldRootedFileName,
             uiShowModal ? Const.Messages.ChangedAssignment_Modal : Const.Messages.ChangedAssignment_NonModal,
             RootedFileName));
           // True when at least one row was moved. eSb collects both the moved rows and the rows
           // refused for a missing target.
           Result=true;
         }
       }
     }
   }
   return Result;
 }
 /// <summary>
 /// собрать присваивание обратно в строку
 /// </summary>
 public string DescribeEntries() {
   string Result=string.Empty;
   foreach (DataRow Row in Table.Rows) {
     if ((bool)Row["IsLocal"]) {
       // The separator goes before every item except the first.
       if (!string.IsNullOrEmpty(Result)) Result+=Const.Assignment.Separator;
       // Local rows are rebuilt from Type and the possibly moved LocalPath; other rows are written
       // back from Original unchanged.
       Result+=string.Format(Const.Assignment.PathFormat,Row["Type"].ToString(),Row["LocalPath"].ToString());
     } else {
       if (!string.IsNullOrEmpty(Result)) Result+=Const.Assignment.Separator;
       Result+=Row["Original"].ToString();
     }
   }
   return Result;
 }
 #endregion
#endregion
 /// <summary>
 /// создать таблицу присваиваний
 /// </summary>
 void InitSemicolonSeparatedAssignments() {
   Table=new DataTable();
   Table.Columns.Add("Original",typeof(string));
   Table.Columns.Add("Type",typeof(string));
   Table.Columns.Add("IsLocal",typeof(bool));
   Table.Columns.Add("LocalPath",typeof(string));
 }
} // class
