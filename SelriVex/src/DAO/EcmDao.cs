/*
 * Base for every DAO type shown, which only requires the numeric id. AttributeUsage limits the
 * DaoImpl attribute to classes.
 */
using System;

namespace SelriVex.DAO
{

[AttributeUsage(AttributeTargets.Class)]
public class DaoImpl : Attribute
{
}

public abstract class EcmDao
{
public EcmDao()
{
}

public abstract long id { get; set; }
}
}
