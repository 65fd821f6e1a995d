/*
 * Tests three shared helpers with xUnit: a static socket cache keyed by IP string, conversion of a
 * DataTable into JSON, and a SQL helper that runs statements and queries. The SQL tests use the
 * database that the parameterless SqlHelper connects to, and they create a people table there.
 */
using System.Data;
using System.Data.SqlClient;
using System.Net.Sockets;
using Xunit;

public class OnlineIPCacheTests
{
    [Fact]
    public void KeepsFindsAndRemovesSocketsByIP()
    {
        Socket first = new Socket(SocketType.Stream, ProtocolType.Tcp);
        Socket second = new Socket(SocketType.Stream, ProtocolType.Tcp);
        // The cache is static, so its entries outlive this test; separate IPs keep the two sockets
        // apart.
        OnlineIPCache.AddSocket("127.0.0.1", first);
        OnlineIPCache.AddSocket("127.0.0.2", second);
        Socket found;
        Assert.True(OnlineIPCache.IsExistSocket("127.0.0.1", out found));
        Assert.Same(first, found);
        Assert.True(OnlineIPCache.IsExistSocket("127.0.0.2", out found));
        Assert.Same(second, found);
        // Once an IP is removed, a lookup returns false and sets found to null, and a null IP
        // gives the same result.
        OnlineIPCache.removeSocket("127.0.0.1");
        Assert.False(OnlineIPCache.IsExistSocket("127.0.0.1", out found));
        Assert.Null(found);
        Assert.False(OnlineIPCache.IsExistSocket(null, out found));
        Assert.Null(found);
    }
}

public class UtilTests
{
    [Fact]
    public void DtToJsonGivesRowsAsObjectsOfStrings()
    {
        DataTable dt = new DataTable();
        dt.Columns.Add("id", typeof(int));
        dt.Columns.Add("name");
        dt.Rows.Add(1, "Ann");
        // Each value becomes a quoted string: the int 1 becomes "1" and the null name becomes "".
        dt.Rows.Add(2, null);
        Assert.Equal("[{\"id\":\"1\",\"name\":\"Ann\"},{\"id\":\"2\",\"name\":\"\"}]", Util.DtToJson(dt));
    }
}

public class SqlHelperTests
{
    [Fact]
    public void RunsStatementsAndQueries()
    {
        SqlHelper sql = new SqlHelper();
        sql.ExecuteNonQuery("CREATE TABLE people (id INT, name NVARCHAR(20))");
        Assert.Equal(2, sql.ExecuteNonQuery("INSERT INTO people VALUES (1, 'Ann'), (2, NULL)"));
        DataTable dt = sql.GetRecordByCount("SELECT id, name FROM people ORDER BY id");
        // The expected JSON matches the DataTable test's, so a queried table converts the same way
        // as one built by hand.
        Assert.Equal("[{\"id\":\"1\",\"name\":\"Ann\"},{\"id\":\"2\",\"name\":\"\"}]", Util.DtToJson(dt));
    }

    [Fact]
    public void FailuresThrowAndReleaseTheirConnection()
    {
        SqlHelper sql = new SqlHelper();
        // The loop runs 150 times, more than SqlClient's default pool of 100 connections, so
        // leaked connections would exhaust the pool and cause time-outs instead of SqlExceptions.
        for (int i = 0; i < 150; i++)
        {
            Assert.Throws<SqlException>(() => sql.ExecuteNonQuery("DELETE FROM missing"));
            Assert.Throws<SqlException>(() => sql.GetRecordByCount("SELECT * FROM missing"));
        }
    }
}
