using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading;
using Calranex.Utility;

namespace Calranex.Unity.Connection.COBRASImport
{
  /// <summary>
  /// This class averts a common problem with SQL/codepage mismatches in the database dealing with missing parameters.
  /// To use, create an OleDBConnection to the desired MDB file, and pass into class constructor. Next add any values to be
  /// inserted into the databse row with AddValue(string,object) calls. Query execution is performed with CommitValues
  /// passing in the table name and a where clause to restrict which rows may be updated if the record exists alread.
  /// </summary>
  public class AccessDatabaseHelper:IDisposable
  {
    private OleDbConnection _oConnection;
    private Dictionary<string, object> _values = new Dictionary<string, object>();
    private string _currentAccessConnectionString;
    private readonly object _lockObject = new object();
    private readonly object _lockObjectSingleAdd = new object();

    /// <summary>
    /// Constructor to setup new instance of helper class to an existing database
    /// </summary>
    /// <param name="pConnection"></param>
    public AccessDatabaseHelper(OleDbConnection pConnection)
    {
      Logger.Log("[debug] Entering AccessDatabaseHelper constructor", true, true, false, true, false, false, false);
      if (pConnection == null || pConnection.State != System.Data.ConnectionState.Open)
      {
        Logger.Log("(error) OleDBConnection passed to AccessDatbaseHelper constructor not open to an Access database.");
        throw new ArgumentException("OleDBConnection passed to AccessDatbaseHelper constructor not open to an Access database.");
      }
      _oConnection = pConnection;
      _currentAccessConnectionString = pConnection.ConnectionString;
      Logger.Log("[debug] AccessDatabaseHelper class constructed to existing datasource=" + pConnection.ConnectionString, true, false, false, true, false, false, false);
    }

    /// <summary>
    /// Constructor to setup new instance of helper class to a new Access file. Opens a new connection to the access file provided.
    /// </summary>
    /// <param name="pPathToAccessDatabaseFile">Full path and file name of the Access MDB file to open.</param>
    public AccessDatabaseHelper(string pPathToAccessDatabaseFile)
    {
      Logger.Log("[debug] Entering AccessDatabaseHelper constructor", true, true, false, true, false, false, false);
      if (string.IsNullOrEmpty(pPathToAccessDatabaseFile))
      {//fail with exception, this is a programming error
        Logger.Log("(error) Path to Access DB passed to AccessDatbaseHelper constructor does not exists:" + pPathToAccessDatabaseFile);
        throw new ArgumentException("Path to Access DB passed to AccessDatbaseHelper constructor empty.");
      }

      if (!File.Exists(pPathToAccessDatabaseFile))
      { //fail with exception, this is a programming error.
        Logger.Log("(error) Path to Access DB passed to AccessDatbaseHelper constructor does not exists:" + pPathToAccessDatabaseFile);
        throw new ArgumentException("Path to Access DB passed to AccessDatbaseHelper constructor does not exists:" + pPathToAccessDatabaseFile);
      }
      string tCurrentAccessConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + pPathToAccessDatabaseFile;
      try
      {
        _oConnection = new OleDbConnection(tCurrentAccessConnectionString);
        _oConnection.Open();
        _currentAccessConnectionString = tCurrentAccessConnectionString;
      }
      catch(Exception e)
      {
        Logger.Log(string.Format("(error) Failed to create new OleDBConnection object in AccessDatabaseHelper constructor using connection string={0}\nError={1}",
          tCurrentAccessConnectionString, e.Message));
        //fail with exception, this is a programming error
        throw new ArgumentException(string.Format("Failed to create new OleDBConnection object in AccessDatabaseHelper constructor using connection string={0}\n{1}",
          tCurrentAccessConnectionString, e.Message));
      }
      Logger.Log("[debug] AccessDatabaseHelper class constructed to new datasource=" + tCurrentAccessConnectionString, true, true, false, true, false, false, false);
    }

    /// <summary>
    /// Clears any values provided but not yet committed.
    /// </summary>
    public void ClearValues()
    {
      _values.Clear();
    }

    /// <summary>
    /// Adds a value to be later committed using the CommitValues call. 
    /// </summary>
    /// <param name="pColumnName">the designated name of the column to be stored.</param>
    /// <param name="pValue">The value associated with the column.</param>
    /// <returns>Boolean indicating success.</returns>
    public bool AddValue(string pColumnName, Object pValue)
    {

      try
      {
        _values.Add(pColumnName, pValue);
      }
      catch (Exception e)
      {
        Logger.Log("(error) adding value in AddValue on AccessDatabaseHelper:" + e.Message);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Commit all values to the database. If the record does not exists a new record will be added, otherwise the record will be updated.
    /// </summary>
    /// <param name="pTableName">Table name to update or insert the record into.</param>
    /// <param name="pWhereClause">A where clause restricting the records to update if it exists. IMPORTANT: This query should be specific
    /// to reference one row only, it is important if more than one row qualifies the query as true for the update or more than one 
    /// row may be updated!</param>    
    /// <returns>Boolean indicating success or failure.</returns>
    public bool CommitValues(string pTableName, string pWhereClause)
    {
      Logger.Log("[debug] Entering CommitValues constructor in AccessDatabaseHelper.cs", true, true, false, true, false, false, false);
      string tWhereClause = "";
      
      if (_oConnection == null || _oConnection.State != System.Data.ConnectionState.Open)
      {
        Logger.Log("(error) database connection in AccessDatabaseHelper is not attached to an open database.");
        return false;
      }
      if (string.IsNullOrEmpty(pTableName))
      {
        Logger.Log("(error) table name passed to CommitValues on AccessDatabaseHelper is empty");
        return false;
      }
      if (_values.Count == 0)
      {
        Logger.Log("(error) CommitValues on AccessDatabaseHelper called but no values have been provided to add to the database.");
        return false;
      }
      if (!string.IsNullOrEmpty(pWhereClause))//skip all this if user is going to add a new row
      {
        int tCount = RecordExists(pTableName, pWhereClause);//check if a record exists first
        if (tCount < 0)//error, error, error!
        {
          return false;//error already output
        }
        else if (tCount > 1) //should NEVER happen!
        {
          return false;//error already output
        }
        else if (tCount==0)//record doesn't exist, do not update, do an insert
        {
          tWhereClause = "";
        }
        else tWhereClause = pWhereClause;//record exists and only one record does, update it.
      }

      if (!Monitor.TryEnter(_lockObject, 5000))
      {
        Logger.Log("(error) Could not get lock to update Access MDB file in CommitValues on AccessDatabaseHelper");
        return false;
      }

      using (OleDbCommand tCommand = new OleDbCommand())
      {
        try
        {
          tCommand.Connection = _oConnection;
          tCommand.CommandType = System.Data.CommandType.Text;

          if (!AddCommandParameters(tCommand))
            return false; //error output occurred in that call

          //build query string
          tCommand.CommandText = GenerateCommandText(pTableName, tWhereClause);
          int tRowsEffected = tCommand.ExecuteNonQuery();
          if(Logger.DebugMode)
          {
            Logger.Log(string.Format("[debug] CommitValues on AccessDatabaseHelper.\n Command text={0}",tCommand.CommandText), true, false, false, false, false, false, false);
            DumpParamsToLog();
          }
        }
        catch (Exception e)
        {
          Logger.Log(string.Format("(error) in CommitValues on AccessDatabaseHelper.\n Command text={0}\n Error={1}",tCommand.CommandText,e.Message));
          DumpParamsToLog();
          return false;
        }
        finally
        {
          Monitor.Exit(_lockObject);
        }
      }
      return true;
    }

    /// <summary>
    /// Commit all values to the database. If the record does not exists a new record will be added, otherwise the record will be updated.
    /// </summary>
    /// <param name="pTableName">Table name to update or insert the record into.</param>
    /// <param name="pWhereClause">A where clause restricting the records to update if it exists. IMPORTANT: This query should be specific
    /// to reference one row only, it is important if more than one row qualifies the query as true for the update or more than one 
    /// row may be updated!</param>    
    /// <param name="pIndex">(output) If the database auto increments a field to uniquely identify a record, this is the index of the added or updated record.</param>
    /// <returns>Boolean indicating success or failure.</returns>
    public bool CommitValues(string pTableName, string pWhereClause, out int pIndex)
    {
      Logger.Log("[debug] Entering CommitValues constructor in AccessDatabaseHelper.cs", true, true, false, true, false, false, false);
      pIndex = 0;

      if (CommitValues(pTableName, pWhereClause))
      {
        using (OleDbCommand tCommand = new OleDbCommand())
        {
          tCommand.CommandText = "SELECT @@IDENTITY";
          tCommand.Connection = _oConnection;
          tCommand.CommandType = System.Data.CommandType.Text;
          using (OleDbDataReader tDataReader = tCommand.ExecuteReader())
          {
            if (tDataReader != null && tDataReader.HasRows)
            {
              tDataReader.Read();
              pIndex = tDataReader.GetInt32(0);
            }
          }
        }
      }
      else return false;
      return true;
    }

    /// <summary>
    /// Checks if a record exists within a table if a given where clause is met.
    /// </summary>
    /// <param name="pTableName">Name of the table to query</param>
    /// <param name="pWhereClause">A where clause specifier.</param>
    /// <returns>Number of matching records, -1 if an error occurred.</returns>
    private int RecordExists(string pTableName, string pWhereClause)
    {
      Logger.Log("[debug] Entering RecordExists constructor in AccessDatabaseHelper.cs", true, true, false, true, false, false, false);
      if (_oConnection == null || _oConnection.State != System.Data.ConnectionState.Open)
      {
        Logger.Log("(error) database connection in AccessDatabaseHelper is not attached to an open database in RecordExists.");
        return -1;
      }
      if (string.IsNullOrEmpty(pTableName))
      {
        Logger.Log("(error) table name passed to RecordExists on AccessDatabaseHelper is empty");
        return -1;
      }
      if (string.IsNullOrEmpty(pWhereClause))
      {
        Logger.Log("(error) WHERE clause passed to RecordExists on AccessDatabaseHelper is empty");
        return -1;
      }

      OleDbCommand tCommand = new OleDbCommand();
      try
      {
        tCommand.Connection = _oConnection;
        tCommand.CommandType = System.Data.CommandType.Text;
        string tQuery = string.Format("SELECT COUNT(*) FROM {0} WHERE {1}", pTableName, pWhereClause);
        tCommand.CommandText = tQuery;
        OleDbDataReader tDataReader;
        try
        {
          tDataReader = tCommand.ExecuteReader();
        }
        catch (Exception e)
        {
          Logger.Log(string.Format("(error) reading record in RecordExists on AccessDatabaseHelper using query[{0}], error={1}", tQuery, e.Message));
          return -1;
        }
        using (tDataReader)
        {
          if (tDataReader == null || !tDataReader.HasRows)
          {
            return 0;
          }
          tDataReader.Read();
          int tCount = tDataReader.GetInt32(0);
          if (tCount > 1)
          {
            Logger.Log(string.Format("(warning) more than one row returned in RecordExists on AccessDatabaseHelper. Query={0}, rows returned={1}", tQuery, tCount));
            DumpParamsToLog();
          }
          return tCount;
        }
      }
      finally
      {
        if (tCommand != null)
          tCommand.Dispose();
      }
    }

    private bool AddCommandParameters(OleDbCommand pCommand)
    {
      Logger.Log("[debug] Entering AddCommandParameters constructor in AccessDatabaseHelper.cs", true, true, false, true, false, false, false);
      if (pCommand == null)
      {
        Logger.Log("(error) Command object passed to ConstructcommandParameters on AccessDatabaseHelper is null");
        return false;
      }
      if (_values.Count == 0)
      {
        Logger.Log("(error) ConstructCommandParameters on AccessDatabaseHelper called but no values have been provided to add to the database.");
        return false;
      }
      //In theory this method exits in one of 3 ways, so iterators are not incremented:
      //A) You're done iterating and out of domain here.
      //B) You hit a null value and skip it
      //C) You hit a value that fails the Add() call, and this method returns FALSE.

      foreach (KeyValuePair<string, Object> tNameValuePair in _values)
      {
        if (tNameValuePair.Value == null)
        {
          if (Debugger.IsAttached)//if we are going to loop and then have a problem inserting a value....
          {
            Debugger.Break();//security check while developing the software!
          }
          continue;
        }
        else if (tNameValuePair.Value.GetType().Name.Equals("DateTime", StringComparison.CurrentCultureIgnoreCase))
        {//the MDB OleDB connection files does not like Access dates being passed in and requires them to be "formed" correctly with # surrounding them:
          DateTime tDateTime = (DateTime)tNameValuePair.Value;
          string tDateString = tDateTime.ToString("#yyyy-MM-dd HH:mm:ss#");
          pCommand.Parameters.AddWithValue("@" + tNameValuePair.Key, DateTime.Parse(tDateString));
        }
        else
        {
          try
          {
            pCommand.Parameters.AddWithValue("@" + tNameValuePair.Key, tNameValuePair.Value);
          }
          catch (Exception e)
          {
            Logger.Log(string.Format("(error) adding command parameter [{0}] in AddCommandParameters on AccessDatabaseHelper:{1}", tNameValuePair.Key, e.Message));
            DumpParamsToLog();
            return false;
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Private method that performs the actual work of generating the complete SQL query provided all desired fields to perform 
    /// work upon (INSERT or UPDATE) have been provided.
    /// </summary>
    /// <returns>The generated SQL command text, empty if no values have been provided.</returns>
    private string GenerateCommandText(string pTableName, string pWhereClause = "")
    {
      Logger.Log("[debug] Entering GenerateCommandText constructor in AccessDatabaseHelper.cs", true, false, false, true, false, false, false);
      string tColumns = "";
      string tParamsList = "";

      if (_values.Count == 0)
      {
        Logger.Log("(error) _value dictionary is empty in the call to GenerateCommandText on AccessDatabaseHelper");
        return "";
      }
      //In theory this method exits in one of 3 ways, so iterators are not incremented:
      //A) You're done iterating and out of domain here.
      //B) You hit a null value and skip it
      foreach (KeyValuePair<string,Object> tNameValuePair in _values)
      {
        if (tNameValuePair.Value == null)//should never happen because there are checks to prevent it, but as a failsafe if it dees, skip it
        {
          if (Debugger.IsAttached)
          {
            Debugger.Break();
          }
          continue;
        }
        if (string.IsNullOrEmpty(pWhereClause))
        {//Do this if it's a new row and we want an INSERT statement.
          tColumns += string.Format("[{0}],", tNameValuePair.Key);
          tParamsList += "?,";
        }
        else
        {//Do this if it's an existing row and we want an UPDATE statement.
          tColumns += string.Format("[{0}]=@{0},", tNameValuePair.Key);
        }
      }


      tColumns = tColumns.TrimEnd( new[] { ','});
      if (tParamsList.Length>0)
        tParamsList = tParamsList.TrimEnd ( new[] { ',' });
      if (string.IsNullOrEmpty(pWhereClause))
      {
        return string.Format("INSERT INTO {0} ({1}) VALUES ({2})", pTableName, tColumns, tParamsList);
      }
      return string.Format("UPDATE {0} SET {1} WHERE {2}", pTableName, tColumns, pWhereClause);
    }

    internal void DumpParamsToLog()
    {
      Logger.Log("AccessDatabaseHelper values collection content:", true, false, false, false, false, false, false);
      foreach (KeyValuePair<string,object> tNameValuePair in _values)
      {
        Logger.Log(string.Format("     key=[{0}], value=[{1}]", tNameValuePair.Key, tNameValuePair.Value), true, false, false, false, false, false, false);
      }
    }

    public int AddSingleRowToAccessTable(string pInsertQueryString, params object[] pParams)
    {
      Logger.Log("[debug] Entering AddSingleRowToAccessTable constructor in AccessDatabaseHelper.cs", true, false, false, true, false, false, false);
      string tParamsList = "";//comma delimited list of ?'s for parameters we'll query aagainst
      if (string.IsNullOrEmpty(pInsertQueryString))
      {
        Logger.Log("(error) empty query string passed to AddSingleRowToAccessTable on AccessDatabaseHelper.");
        return 0;
      } 
      if (pParams == null || pParams.Length == 0)
      {
        Logger.Log("(error) empty set of parameters passed to AddSingleRowToAccessTable on AccessDatabaseHelper.");
        return 0;
      }
      if (!Monitor.TryEnter(_lockObjectSingleAdd, 5000))
      {
        Logger.Log("(error) Could not get lock to update Access MDB file in AddSingleRowToAccessTable on AccessDatabaseHelper");
        return 0;
      }
      using (OleDbCommand tCommand = new OleDbCommand())
      {
        foreach (object tParam in pParams)
        {
          tCommand.Parameters.AddWithValue("", tParam);
          tParamsList += "?,";
        }
        tParamsList = tParamsList.TrimEnd(',');
        string tQuery = string.Format("{0} VALUES ({1})", pInsertQueryString, tParamsList);

        tCommand.Connection = _oConnection;
        tCommand.CommandType = System.Data.CommandType.Text;
        tCommand.CommandText = tQuery;//should be something like strInsertNameValueQuery = "INSERT INTO CallBillingNameValuePairs (LogFileItemGUID,Name,Value) ";
        OleDbDataReader tDataReader =null;
        try
        {
          tCommand.ExecuteNonQuery();
          tCommand.Parameters.Clear();
          tCommand.CommandText = "SELECT @@IDENTITY";
          tDataReader = tCommand.ExecuteReader();
          if (tDataReader != null && tDataReader.HasRows)
          {
            tDataReader.Read();
            return tDataReader.GetInt32(0);
          }
        }
        catch (Exception e)
        {
          Logger.Log(string.Format("(error) adding row in AddSingleRowToAcessTable on AccessDatabaseHelper. Query={0}\nError={1}",tQuery, e.Message));
          if (Debugger.IsAttached)
            Debugger.Break();
          return 0;
        }
        finally
        {
          if (tDataReader != null)
            tDataReader.Dispose();
          Monitor.Exit(_lockObjectSingleAdd);
        }
      }
      return 0;
    }

    public bool GetNameValuePairsFromTable(string pTableName, string pWhere, out Dictionary<string, object> pValues)
    {
      Logger.Log("[debug] Entering GetNameValuePairsFromTable constructor in AccessDatabaseHelper.cs", true, false, false, true, false, false, false);
      string strQuery = "";
      pValues = new Dictionary<string, object>();

      if (_oConnection == null || _oConnection.State != System.Data.ConnectionState.Open)
      {
        Logger.Log("(error) database connection in GetNameValuePairsFromTable is not attached to an open database.");
        return false;
      }
      if (string.IsNullOrEmpty(pTableName))
      {
        Logger.Log("(error) Empty table name sent to GetNameValuePairsFromTable");
        return false;
      }
      if (string.IsNullOrEmpty(pWhere))
      {
        strQuery = string.Format("SELECT COUNT(*) FROM {0}", pTableName);
      }
      else
      {
        strQuery = string.Format("SELECT COUNT(*) FROM {0} WHERE {1}", pTableName, pWhere);
      }
      using (OleDbCommand tCommand = new OleDbCommand())
      {
        tCommand.Connection = _oConnection;
        tCommand.CommandType = System.Data.CommandType.Text;
        tCommand.CommandText = strQuery;
        OleDbDataReader tDataReader;
        try
        {
          tDataReader = tCommand.ExecuteReader();
        }
        catch (InvalidOperationException e)
        {
          Logger.Log(string.Format("(error) reading record in RecordExists on AccessDatabaseHelper using query[{0}], error={1}", strQuery, e.Message));
          return false;
        }
        using (tDataReader)
        {
          if (tDataReader == null || !tDataReader.HasRows)
          {
            return false;
          }
          tDataReader.Read();
          if (tDataReader.GetInt32(0) != 1)
          {//not a one to one map
            return false;
          }
        }
      }
      if (string.IsNullOrEmpty(pWhere))
        strQuery = string.Format("SELECT * FROM {0}", pTableName);
      else
        strQuery = string.Format("SELECT * FROM {0} WHERE {1}", pTableName, pWhere);

      using (OleDbCommand tCommand = new OleDbCommand())
      {
        tCommand.Connection = _oConnection;
        tCommand.CommandType = System.Data.CommandType.Text;
        tCommand.CommandText = strQuery;
        OleDbDataReader tDataReader;
        try
        {
          tDataReader = tCommand.ExecuteReader();
        }
        catch (InvalidOperationException e)
        {
          Logger.Log(string.Format("(error) reading record in GetNameValuePairsFromTable on AccessDatabaseHelper using query[{0}], error={1}", strQuery, e.Message));
          return false;
        }
        using (tDataReader)
        {
          if (tDataReader == null || !tDataReader.HasRows)
          {
            return false;
          }
          tDataReader.Read();
          for (int tColIndex = 0; tColIndex < tDataReader.FieldCount; tColIndex++)
          {
            try
            {
              pValues.Add(tDataReader.GetName(tColIndex), tDataReader[tColIndex]);
            }
            catch (Exception e)
            {
              Logger.Log("(error) adding name value pair in GetNameValuePairsFromTable on AccessDatabaseHelper:" + e.Message);
              return false;
            }
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Allows a query to be composed outside of this class and then obtained the resultant data reader with an optional check asserting
    /// data is returned. If no data is returned and the flag is set, the error details of the result are filled in.
    /// </summary>
    /// <param name="pQuery">The query to perform which allows for parameters.</param>
    /// <param name="pDataReader">Returned datareader. Caller should dispose this object when complete.</param>
    /// <param name="pParams">Optional parameters that fill in the query parameters in the order they are provided.</param>
    /// <param name="pFailIfNoData">If set and no data is returned on the query, the error details of the result are filled in.</param>
    /// <returns>AccessDbFetchResult with error code if SQL command failed. You also need to check for NULL on the output data reader.</returns>
    public AccessDbFetchResult FillDataReader(string pQuery, out OleDbDataReader pDataReader, bool pFailIfNoData = false, params object[] pParams)
    {
      Logger.Log("[debug] Entering FillDataReader constructor in AccessDatabaseHelper.cs", true, false, false, true, false, false, false);
      AccessDbFetchResult tResult = new AccessDbFetchResult { Successful = false, ErrorDetails = "", SQLQuery=pQuery};
      pDataReader = null;
      if (_oConnection == null || _oConnection.State != System.Data.ConnectionState.Open)
      {
        Logger.Log("(error) database connection in FillDataReader is not attached to an open database.");
        tResult.ErrorDetails= "Connection to access database not active";
        return tResult;
      }
      if (pQuery.Length==0)
      {
        Logger.Log("(error) database connection in FillDataReader is not attached to an open database.");
        tResult.ErrorDetails = "Invalid empty query passed";
        return tResult;
      }
      using (OleDbCommand tCommand = new OleDbCommand())
      {
        tCommand.Parameters.Clear();
        tCommand.CommandType = System.Data.CommandType.Text;
        tCommand.Connection = _oConnection;
        tCommand.CommandText = pQuery;

        foreach (object tParam in pParams)
        {
          tCommand.Parameters.AddWithValue("", tParam);
        }
        try
        {
          //get the data following this query....

          pDataReader = tCommand.ExecuteReader();
        }
        catch (InvalidOperationException e)
        {
          tResult.ErrorDetails = e.Message;
          tResult.SQLQuery = GetFullSQLQueryWithParams(pQuery, tCommand);
          Logger.Log("(error) in FillDataReader on AccessDatabaseHelper.cs:" + e.Message);
          return tResult;
        }
        if (pDataReader == null)
        {
          tResult.ErrorDetails = "Query returned NULL result set";
          tResult.SQLQuery = GetFullSQLQueryWithParams(pQuery, tCommand);
          Logger.Log("(warning) empty data reader created in FillDataReader on ConnectionOBECDatabaseFunctions for query=" + pQuery);
          return tResult;
        }
        else if (pFailIfNoData && !pDataReader.HasRows)
        {
          tResult.ErrorDetails = "No data returned on a query that required results";
          tResult.SQLQuery = GetFullSQLQueryWithParams(pQuery, tCommand);
        }
        tResult.Successful = true;
        //the caller is responsible for closing and disposing of the datareader when the results are used.
      }
      return tResult;
    }


    /// <summary>
    /// Allows a count query to be performed where the query is provided on the outside.
    /// </summary>
    /// <param name="pCountQuery">The query string to perform the count on.</param>
    /// <param name="pCount">Count of records returned from the query.</param>
    /// <returns>AccessDbFetchResult with the error condiditon if the command failed.</returns>
    public AccessDbFetchResult GetCount(string pCountQuery, out int pCount)
    {
      Logger.Log("[debug] Entering GetCount constructor in AccessDatabaseHelper.cs", true, false, false, true, false, false, false);
      pCount = 0;
      AccessDbFetchResult tResult = new AccessDbFetchResult { Successful = false, ErrorDetails = "", SQLQuery = pCountQuery };
      if (_oConnection == null || _oConnection.State != System.Data.ConnectionState.Open)
      {
        Logger.Log("(error) database connection in GetCount is not attached to an open database.");
        tResult.ErrorDetails = "Connection to access database not active";
        return tResult;
      }
      if (pCountQuery.Length == 0)
      {
        Logger.Log("(error) database connection in GetCount is not attached to an open database.");
        tResult.ErrorDetails = "Invalid empty query passed";
        return tResult;
      }
      using (OleDbCommand tCommand = new OleDbCommand())
      {
        tCommand.Parameters.Clear();
        tCommand.CommandType = System.Data.CommandType.Text;
        tCommand.Connection = _oConnection;

        tCommand.CommandText = pCountQuery;
        try
        {
          pCount = (int)tCommand.ExecuteScalar();
        }
        catch (Exception e)
        {
          tResult.ErrorDetails = e.Message;
          tResult.SQLQuery = GetFullSQLQueryWithParams(pCountQuery, tCommand);
          Logger.Log("(error) in GetCount on AccessDatabaseHelper.cs:" + e.Message);
          return tResult;
        }
        tResult.Successful = true;
      }
      return tResult;
    }

    private string GetFullSQLQueryWithParams(string pBaseSqlQuery, OleDbCommand pCommand, string pIndentString = "    ")
    {
      string tOutputSqlQuery = pBaseSqlQuery;
      if (pCommand.Parameters.Count > 0)
      {
        tOutputSqlQuery += Environment.NewLine + "Parameters:" + Environment.NewLine;
        foreach (OleDbParameter param in pCommand.Parameters)
        {
          tOutputSqlQuery += string.Format("{0}{1} = {2}{3}",
            pIndentString,
            param.ParameterName,
            param.Value,
            Environment.NewLine);
        }
      }
      return tOutputSqlQuery;
    }

    /// <summary>
    /// Packs a binary file into a BLOB column in a MDB file given the connection object to that MDB file, the query restricting
    /// the row/rows to update with this binary file data, and the column name and table name.
    /// </summary>
    /// <param name="pMdbConnection">An open OleDB connection object to the MDB database file to alter.</param>
    /// <param name="pQueryWhereClause">A where clause, WITHOUT the WHERE keyword to specify the row to update.</param>
    /// <param name="pTableName">Table name containing the BLOB column. Set the WhereClause to determine which row the file is
    /// added to.</param>
    /// <param name="pColumnName">Column name to add the BLOB to.</param>
    /// <param name="pPathToSourceBinaryFile">Path to a binary file to add into the MDB file.</param>
    [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "Caller of this method passes in a trust object connection already validated and opened")]
    private bool AddBlobToMdb(
      OleDbConnection pMdbConnection, 
      string pQueryWhereClause, 
      string pTableName, 
      string pColumnName, 
      string pPathToSourceBinaryFile)
    {
      Logger.Log("[debug] Entering AddBlobToMdb constructor in AccessDatabaseHelper.cs", true, false, false, true, false, false, false);
      if(string.IsNullOrEmpty(pQueryWhereClause) | string.IsNullOrEmpty(pColumnName) | string.IsNullOrEmpty(pPathToSourceBinaryFile) | string.IsNullOrEmpty(pTableName))
      {
        Logger.Log("(error) empty string parameter passed to AddBlobToMdb on AccessDatabaseHelper.cs");
        return false;
      }
      if(!File.Exists(pPathToSourceBinaryFile))
      {
        Logger.Log("(error) path to binary file passed to AddBlobToMdb on AccessDatabaseHelper.cs is not valid:" + pPathToSourceBinaryFile);
        return false;
      }

      OleDbCommand tCommand = null;
      string strQuery = "";
      try
      { //make sure we find a row, and just one row to update!
        strQuery = string.Format("SELECT COUNT(*) FROM {0} WHERE {1}", pTableName, pQueryWhereClause);
        tCommand = new OleDbCommand(strQuery, pMdbConnection);
        OleDbDataReader tDataReader = tCommand.ExecuteReader();
        tDataReader.Read();
        int tFoundCount = tDataReader.GetInt32(0);
        tDataReader.Close();
        if (tFoundCount != 1)
        {
          Logger.Log(string.Format("(error) query passed into AddBlobToMdb [{0}] returned {1} rows.", pQueryWhereClause,tFoundCount));
          return false;
        }
      }
      catch (Exception e)
      {
        Logger.Log(string.Format("(error) Failed reading database with provided query:[{0}] in AddBlobToMdb:{1}",strQuery,e.Message));
        return false;
      }
      //read entire file
      FileStream tFstream = null;
      BinaryReader tBinaryReader = null;
      byte[] tArrayOfBytes = null;
      try
      {
        tFstream = new FileStream(pPathToSourceBinaryFile, FileMode.Open, FileAccess.Read);
        tBinaryReader = new BinaryReader(tFstream);
        tArrayOfBytes = tBinaryReader.ReadBytes((int)tFstream.Length);
      }
      catch (Exception e)
      {
        Logger.Log(string.Format("(error) failed to load binary file data from file=[{0}] into byte array in AddBlobToMdb:{1}", pPathToSourceBinaryFile, e.Message));
        return false;
      }
      finally
      {
        if(tBinaryReader!=null)
          tBinaryReader.Dispose();
        if(tFstream!=null)
          tFstream.Dispose();
      }
      if (tArrayOfBytes.Length==0)
      {
        Logger.Log("(warning) loading binary file data fetched 0 bytes in AddBlobToMdb:" + pPathToSourceBinaryFile);
        return false;
      }
      //now insert them into the database:

      try
      {
        strQuery = string.Format("UPDATE {0} SET {1}=@file WHERE {2}",
          pTableName, pColumnName, pQueryWhereClause);
        using (tCommand = new OleDbCommand(strQuery, pMdbConnection))
        {
          //I should not normally trap general exceptions but it is quite dramatic if this fails and I would 
          //prefer to give it a chance to swallow the excpetion and not throw unhandled exceptions all around!
          tCommand.Parameters.Add("@file", OleDbType.Binary).Value = tArrayOfBytes;
          tCommand.ExecuteNonQuery();
        }
        return true;
      }
      catch (Exception e)
      {
        Logger.Log(string.Format("(error) updating MDB file in AddBlobToMdb. Query={0}, error={1}", strQuery,e.Message));
        return false;
      }
    }

    /// <summary>
    /// Packs a binary file into a binary column in the Access database indicated in the constructor.
    /// If the connection is no longer open, a temporary connection using the same connection string is used.
    /// To add binary data by this method, first create a temporary new entry within the database, then call the 
    /// element name with a where clause providing that elements name to select on. That new row will be populated 
    /// with the binary data.
    /// </summary>
    /// <param name="pQueryWhereClause">A where clause to select the row or rows to update with this binary file.
    /// Should be a location query unique to the Access table name provides and only match one row.</param>
    /// <param name="pTableName">The Access table name to add the binary data to (just the name, no database!)</param>
    /// <param name="pColumnName">The target column name.</param>
    /// <param name="pPathToSourceBinaryFile">Path to a binary file to pack into the database.</param>
    public bool PackBlobIntoMdb(
      string pQueryWhereClause,
      string pTableName,
      string pColumnName, 
      string pPathToSourceBinaryFile)
    {
      Logger.Log("[debug] Entering PackBlobIntoMdb constructor in AccessDatabaseHelper.cs", true, false, false, true, false, false, false);
      if (_oConnection==null || _oConnection.State!=System.Data.ConnectionState.Open)
      {
        using (OleDbConnection tMdbConnection = new OleDbConnection(_currentAccessConnectionString))
        {
          try
          {
            tMdbConnection.Open();
            return AddBlobToMdb(tMdbConnection,pQueryWhereClause,pTableName,pColumnName,pPathToSourceBinaryFile);
          }
          catch (Exception e)
          {
            Logger.Log(string.Format("(error) creating temporary connection to local Access database file in PackBloblintoMdb. Error={0}, Connection string={1}", e.Message, _currentAccessConnectionString));
            return false;
          }
        }
      }
      return AddBlobToMdb(_oConnection, pQueryWhereClause, pTableName, pColumnName, pPathToSourceBinaryFile);
    }

    /// <summary>
    /// UnPacks a BLOB column in a MDB file to a binary file given the data reader during a read
    /// operation. This function simply streams the data.
    /// </summary>
    /// <param name="pOleDbReader">An open OleDB DataReader that's mid-file streaming the access table in question.</param>
    /// <param name="pColumnName">Column name to copy the BLOB data from</param>
    /// <param name="pPathToTargetBinaryFile">Path to a binary file to make from the MDB file BLOB.</param>
    /// <returns>Boolean indicating success.</returns>
    [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "The object will get disposed just before being reassigned using the using statement syntax, but the analyzer doesn't catch it.")]
    public bool UnPackBlobFromMdb(OleDbDataReader pOleDbReader, string pColumnName, string pPathToTargetBinaryFile)
    {
      Logger.Log("[debug] Entering UnPackBlobFromMdb constructor in AccessDatabaseHelper.cs", true, false, false, true, false, false, false);
      if (pOleDbReader == null || !pOleDbReader.HasRows)
      {
        Logger.Log("(error) OleDbDataReader referenced passed to UnPackBLOBFromMDB not open");
        return false;
      }
      if (string.IsNullOrEmpty(pColumnName) | string.IsNullOrEmpty(pPathToTargetBinaryFile))
      {
        Logger.Log("(error) empty string parameter passed to UnPackBLOBFromMDB on AccessDatabaseHelper.cs");
        return false;
      }
      string tTargetDirectory = Path.GetDirectoryName(pPathToTargetBinaryFile);
      if (!string.IsNullOrEmpty(tTargetDirectory) && !Directory.Exists(tTargetDirectory))
      {
        Logger.Log("(error) Target binary file path passed in references a directory that does not exist in UnPackBLOBFromMDB:" + pPathToTargetBinaryFile);
        return false;
      }
      if(File.Exists(pPathToTargetBinaryFile))
      {
        try
        {
          File.Delete(pPathToTargetBinaryFile);
        }
        catch (Exception e)
        {
          Logger.Log(string.Format("(error) unable to delete existing file in the target binary file location in UnpackBLOBFromMDB. File=[{0}], Error={1}",pPathToTargetBinaryFile, e.Message));
          return false;
        }
      }
      FileStream tFstream = null;
      BinaryWriter tBinaryWriter = null;
      const int coBufSize = 1000;
      byte[] tBuffer = new byte[coBufSize];
      long tFileOffset = 0;
      long tBytesFetched = 0;
      try
      {
        tFstream = new FileStream(pPathToTargetBinaryFile, FileMode.Create, FileAccess.Write);
        tBinaryWriter = new BinaryWriter(tFstream);

        int tColIndex = pOleDbReader.GetOrdinal(pColumnName);
        if (tColIndex < 0)
        {
          Logger.Log("(error) column name not found in data reader passed to UnpackBLOBFromMDB:" + pColumnName);
          return false;
        }
        while ((tBytesFetched = pOleDbReader.GetBytes(tColIndex, tFileOffset, tBuffer, 0, coBufSize)) != 0)
        {
          tBinaryWriter.Write(tBuffer, 0, (int)tBytesFetched);
          tFileOffset += tBytesFetched;
        }
        tBinaryWriter.Flush();
        return true;
      }
      catch (Exception e)
      {
        Logger.Log(string.Format("(error) Could not fetch binary data from MDB file in UnPackBLOBFromMDB. Target file={0}, Error={1}",pPathToTargetBinaryFile,e.Message));
        return false;
      }
      finally
      {
        if (tBinaryWriter != null)
          tBinaryWriter.Close();
        if (tFstream != null)
          tFstream.Close();
      }
    }

    #region IDisposable Support

    /// <summary>
    /// Performs resource cleanup associated with this object.
    /// </summary>
    public void Dispose()
    {
      //Free managed objects here
      if (_oConnection != null)//dispose of any open database connection
      {
        _oConnection.Dispose();
      }
    }
    #endregion


  }
}
