using System;
using System.Collections.Generic;

/// <summary>
/// A unit test of a result: open it with the expected value, set the actual one, and on Dispose it reports
/// through the log whether they are equal and nothing logged an error meanwhile.
/// </summary>
public class UnitTest<T> : IDisposable
{
    private readonly T m_expected;
    private readonly string m_name;
    private readonly UnitTest.ErrorLog m_log;
    private T m_actual;
    private bool m_hasResult;
    private bool m_disposed;

    public UnitTest(T expected, params string[] names)
    {
        m_expected = expected;
        m_name = UnitTest.Name(names);
        m_log = new UnitTest.ErrorLog();
    }

    public void SetResult(T actual)
    {
        m_actual = actual;
        m_hasResult = true;
    }

    public void Dispose()
    {
        if (m_disposed)
        {
            return;
        }

        m_disposed = true;
        m_log.Dispose();

        string failure = m_log.Failure;
        if (failure == null)
        {
            if (!m_hasResult)
            {
                failure = "no result was set";
            }
            else if (!EqualityComparer<T>.Default.Equals(m_actual, m_expected))
            {
                failure = "got {0}, expected {1}".Args(ValueUtils.ToString(m_actual), ValueUtils.ToString(m_expected));
            }
        }

        UnitTest.Report(m_name, failure);
    }
}
