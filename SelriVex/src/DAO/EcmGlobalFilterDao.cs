/*
 * Declares a global filter built from two parallel sets of members suffixed One and Two. Each set
 * has a field id, a filter value, a label, an alias, a search field and a search label, plus
 * searchbyKeyField and allowMultiple flags. Only the Two set has the extra filter key and foreign
 * filter ids, and no owner id is declared.
 */
namespace SelriVex.DAO
{
public abstract class EcmGlobalFilterDao : EcmDao
{
public abstract long remoteId { get; set; }
public abstract string name { get; set; }
public abstract string icon { get; set; }
public abstract long ecmFieldValueOneId { get; set; }
public abstract string filterValueOne { get; set; }
public abstract string labelValueOne { get; set; }
public abstract string aliasValueOne { get; set; }
public abstract long searchFieldValueOneId { get; set; }
public abstract string labelSearchValueOne { get; set; }
public abstract long ecmFieldValueTwoId { get; set; }
public abstract string filterValueTwo { get; set; }
public abstract string labelValueTwo { get; set; }
public abstract string aliasValueTwo { get; set; }
public abstract long searchFieldValueTwoId { get; set; }
public abstract string labelSearchValueTwo { get; set; }
public abstract long ecmFieldValueTwoFilterKeyId { get; set; }
public abstract long ecmFieldValueTwoForeignFilterId { get; set; }
public abstract bool searchbyKeyFieldOne { get; set; }
public abstract bool searchbyKeyFieldTwo { get; set; }
public abstract bool allowMultipleOne { get; set; }
public abstract bool allowMultipleTwo { get; set; }
}
}
