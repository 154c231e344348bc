// Stand-in for GemBox.ExcelLite, which no registry serves: only the members that
// BaseClass.IO.CreateExcel calls, handing the real work on to NPOI's HSSFWorkbook (.xls).
using System;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace GemBox.ExcelLite
{
    public class ExcelFile
    {
        private readonly HSSFWorkbook workbook = new HSSFWorkbook();

        public ExcelFile()
        {
            Worksheets = new ExcelWorksheetCollection(workbook);
        }

        public ExcelWorksheetCollection Worksheets { get; private set; }

        public void SaveXls(string fileName)
        {
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                workbook.Write(stream);
            }
        }
    }

    public class ExcelWorksheetCollection
    {
        private readonly HSSFWorkbook workbook;

        internal ExcelWorksheetCollection(HSSFWorkbook workbook)
        {
            this.workbook = workbook;
        }

        public ExcelWorksheet Add(string name)
        {
            return new ExcelWorksheet(workbook.CreateSheet(name));
        }
    }

    public class ExcelWorksheet
    {
        internal ExcelWorksheet(ISheet sheet)
        {
            Cells = new CellRange(sheet);
        }

        public CellRange Cells { get; private set; }
    }

    public class CellRange
    {
        private readonly ISheet sheet;

        internal CellRange(ISheet sheet)
        {
            this.sheet = sheet;
        }

        public ExcelCell this[int row, int column]
        {
            get
            {
                IRow sheetRow = sheet.GetRow(row) ?? sheet.CreateRow(row);
                return new ExcelCell(sheetRow.GetCell(column) ?? sheetRow.CreateCell(column));
            }
        }
    }

    public class ExcelCell
    {
        private readonly ICell cell;

        internal ExcelCell(ICell cell)
        {
            this.cell = cell;
        }

        /// <summary>
        /// Numbers become numeric cells, null and DBNull leave the cell empty, anything else is
        /// written as its text.
        /// </summary>
        public object Value
        {
            // In this stub Value can only be set, unlike GemBox's ExcelCell, whose Value can also
            // be read.
            set
            {
                TypeCode typeCode = Convert.GetTypeCode(value);
                if (typeCode == TypeCode.Empty || typeCode == TypeCode.DBNull)
                {
                    cell.SetCellType(CellType.Blank);
                }
                else if (typeCode >= TypeCode.SByte && typeCode <= TypeCode.Decimal)
                {
                    cell.SetCellValue(Convert.ToDouble(value));
                }
                else
                {
                    cell.SetCellValue(value.ToString());
                }
            }
        }
    }
}
