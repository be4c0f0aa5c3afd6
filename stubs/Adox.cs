// Stand-in for the ADOX and ADODB COM libraries (Microsoft ADO Ext. / ActiveX Data Objects) that the MS Access export
// in MainForm.Export.cs uses. They need the Access database engine, which this machine does not have: creating a
// Catalog fails with "class not registered" as it does on a Windows machine without the engine, so the caller takes
// its own "requires a copy of MS Access" path and never reaches the OleDb part (which Mono does not implement).
// DataTypeEnum is declared in ADOX only: the caller imports both namespaces.
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ADOX
{
  public enum DataTypeEnum
  {
    adVarWChar = 202
  }

  public interface _Table
  {
    string Name { get; set; }
  }

  internal class Column
  {
    public string Name;
    public DataTypeEnum Type;
    public int DefinedSize;
  }

  public class Columns
  {
    private readonly List<Column> Items = new List<Column>();

    public void Append(object AItem, DataTypeEnum AType, int ADefinedSize) {
      Items.Add(new Column { Name = AItem.ToString(), Type = AType, DefinedSize = ADefinedSize });
    }
  }

  public class Table : _Table
  {
    public string Name { get; set; }
    public Columns Columns { get; } = new Columns();
  }

  public class Tables : IEnumerable
  {
    private readonly List<_Table> Items = new List<_Table>();

    public void Append(object AItem) {
      Items.Add((_Table)AItem);
    }

    public IEnumerator GetEnumerator() {
      return Items.GetEnumerator();
    }
  }

  public class Catalog
  {
    // REGDB_E_CLASSNOTREG, what COM reports for a class whose server is not installed.
    internal const int ClassNotRegistered = unchecked((int)0x80040154);

    public Catalog() {
      throw new COMException("Class not registered: the Microsoft Access database engine is not installed.", ClassNotRegistered);
    }

    public object ActiveConnection { get; set; }
    public Tables Tables { get; } = new Tables();

    public object Create(string AConnectString) {
      throw new COMException("Class not registered: the Microsoft Access database engine is not installed.", ClassNotRegistered);
    }
  }
}

namespace ADODB
{
  public class Connection
  {
    public void Open(string AConnectionString, string AUserID = "", string APassword = "", int AOptions = -1) {
      throw new COMException("Provider cannot be found. It may not be properly installed.", ADOX.Catalog.ClassNotRegistered);
    }

    public void Close() {
    }
  }
}
