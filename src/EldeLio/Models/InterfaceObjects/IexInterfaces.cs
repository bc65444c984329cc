/*
 * Contracts for importing and exporting, plus a factory that creates them, including a separate
 * importer for moves. Exporters take a report name from EReportName, a file format from
 * EFileFormat, a login user and account keys, and produce a document. Importers take headers and a
 * stream and expose parse, validate and update steps.
 */
using System.Collections.Specialized;
using System.IO;

using EldeLio.Models.AdminObjects;
using EldeLio.Models.RptObjects;

namespace EldeLio.Models.InterfaceObjects
{
    public interface IExporter
    {
        void Execute();
        void SetReportName(EReportName reportName);
        void SetExportFileFormat(EFileFormat fileFormat);
        void SetLoginUser(LoginUserResponseData loginUser);
        /// <summary>
        /// Both keys are nullable, so a caller may pass either one, both or neither.
        /// </summary>
        void LoadAccountData(int? adminOrgMasterPKey, long? accountContainerPKey);
        IIexDocument GetDocument();
    }

    public interface IImporter
    {
        void Parse();
        bool Validate();
        void ExecuteUpdate();
        void SetFileHeader(NameValueCollection headers);
        void SetFileStream(Stream stream);
        void LoadAccountData(int? adminOrgMasterPKey, long? accountContainerPKey);
        int RemoveNonUpdateableRows();
        IIexDocument GetImportDocument();
    }

    public interface IIxeFactory
    {
        IImporter CreateImporter();
        IExporter CreateExporter();
        IImporter CreateMoveImporter();
    }
}
