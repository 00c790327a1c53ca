/*
 * Models a tree of filter conditions in which each group holds a combinator string in type, a list
 * of leaf filters and a list of child groups. type and fulltext are stored on the DAO, while both
 * lists exist only in memory on this object. Static factories build such trees from search
 * strings, client mask filters, several kinds of constraint lists and key/value data, and And/Or
 * merge existing groups. The constraint builders share one shape: they bucket constraints by
 * filterGroup, make an AND group per bucket and put all buckets under an OR root. Placeholders may
 * then be resolved over the whole tree by PlaceholderSolver.SolveDeep, and GetEqualValues and
 * ToString walk the tree recursively.
 */
using SelriVex.Context;
using SelriVex.DAO;
using SelriVex.Rules;
using SelriVex.Storage;
using SelriVex.Tools;
using SelriVex.Tools.Commands;
using SelriVex.Tools.Logger;
using static SelriVex.WebService.WebServiceRequests;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
  
namespace SelriVex.Control
{
    /// <summary>
    /// A group node; the combinator in type applies between its own filters and also between its
    /// child groups.
    /// </summary>
    public class EcmClientFilterGroup : EcmControl<EcmClientFilterGroupDao, EcmClientFilterGroup>
    {
        /// <summary>
        /// Created on first access through Filters and never written to the DAO, so Copy has to
        /// copy it explicitly.
        /// </summary>
        private List<EcmClientFilter> filters;
        private List<EcmClientFilterGroup> groups;


        /// <summary>
        /// Wraps an existing DAO, so type and fulltext read and write that DAO's values.
        /// </summary>
        public EcmClientFilterGroup(EcmContext context, EcmClientFilterGroupDao dao)
            : base(context, dao)
        {
            
        }
        /// <summary>
        /// Takes a fresh DAO from the context's DaoProvider; every factory in this class builds its
        /// groups through this constructor.
        /// </summary>
        public EcmClientFilterGroup(EcmContext context)
            : base(context, context.DaoProvider.EcmClientFilterGroupDaoInstance())
        {
            
        }
        
        /// <summary>
        /// A group has no persistent identity: the getter returns 0 and the setter discards the
        /// value.
        /// </summary>
        public override long Id
        {
            get
            {
                return 0;
            }
            set
            {

            }
        }

        /// <summary>
        /// Builders here set "AND" or "OR"; ToString inserts this text verbatim between filters and
        /// between child groups.
        /// </summary>
        [SOAP]
        public String type
        {
            get
            {
                return this.DAO.type;
            }
            set
            {
                this.DAO.type = value;
            }
        }

        /// <summary>
        /// Get-only but lazily created, so callers add to the returned list; the collection
        /// initializer in GetLookupFilterGroup relies on this by calling Add on it.
        /// </summary>
        [SOAP("filters")]
        public List<EcmClientFilter> Filters 
        {
            get
            {
                if (filters == null)
                {
                    filters = new List<EcmClientFilter>();
                }
                return filters;
            }
           
        }

        /// <summary>
        /// Same lazy pattern as Filters; the null-coalescing assignment creates and stores the list
        /// on first read.
        /// </summary>
        [SOAP("groups")]
        public List<EcmClientFilterGroup> Groups
        {
            get
            {
                return groups ?? (groups = new List<EcmClientFilterGroup>());
            }

        }

        /// <summary>
        /// Stored on the DAO and carried over by Copy together with type.
        /// </summary>
        [SOAP]
        public String fulltext
        {
            get
            {
                return this.DAO.fulltext;
            }
            set
            {
                this.DAO.fulltext = value;
            }
        }

        /// <summary>
        /// Gibt zurueck ob diese FilterGroup keine Eintraege enthaelt oder nur Childs an denen IsEmpty == true ist.
        /// Tiefe Durchsuchung
        /// </summary>
        public bool IsEmpty => Filters.Count <= 0 && Groups.All(c => c.IsEmpty);

        /// <summary>
        /// Deep copy: a new group with its own fresh DAO gets type and fulltext, then each non-null
        /// filter (via its own Copy) and each non-null child group (recursively) is copied, so null
        /// entries are dropped from the copy.
        /// </summary>
        public EcmClientFilterGroup Copy()
        {
            EcmClientFilterGroup copy = new EcmClientFilterGroup(this.Context)
            {
                fulltext = fulltext,
                type = type
            };
            foreach (var f in Filters.Where(filter => filter != null))
            {
                copy.Filters.Add(f.Copy());
            }
            foreach (var g in Groups.Where(group => group != null))
            {
                copy.Groups.Add(g.Copy());
            }
            return copy;
        }

        /// <summary>
        /// Picks the mask's SearchField and SearchFieldTwo, or falls back to the mask columns, then
        /// hands the list to the overload that builds the filters.
        /// </summary>
        public static EcmClientFilterGroup FromSearchString(EcmContext context, string search, EcmClientMask ecmMask)
        {
            List<EcmFieldDefinition> searchFields = new List<EcmFieldDefinition>();
            if (ecmMask.SearchField != null)
            {
                searchFields.Add(ecmMask.SearchField);
            }
            if (ecmMask.SearchFieldTwo != null)
            {
                searchFields.Add(ecmMask.SearchFieldTwo);
            }

            // Example: if only SearchField is set and its name is SYSINDEXFIELDS, the configured
            // fields are discarded and every mask column field is searched instead.
            if (searchFields.Count == 0 || searchFields.Any(f => f.name == "SYSINDEXFIELDS"))
            {
                Logger.Log.Warn(LOG_CHANNEL.CORE, "No search fields configured. Using every display field in mask.", ecmMask);

                searchFields.Clear();
                // Boolean fields are removed here; the other overload also skips them, so a
                // boolean never receives an ILIKE filter.
                searchFields.AddRange(ecmMask.MaskColumns.Select(c => c.Field).Where(field => field.type != DataType.BOOLEAN.ToString()));
            }
            return FromSearchString(context, search, searchFields);
        }
        /// <summary>
        /// Splits the text on single spaces and turns each word into an OR group with one ILIKE
        /// filter per non-boolean field, all ANDed under one root. Example: "foo bar" with fields A
        /// and B gives AND( OR(A ILIKE foo, B ILIKE foo), OR(A ILIKE bar, B ILIKE bar) ), so every
        /// word must appear in at least one field.
        /// </summary>
        public static EcmClientFilterGroup FromSearchString(EcmContext Context, String search, List<EcmFieldDefinition> searchFields)
        {
            if (((search)) != null)//null abfang
            {
                //string mit leerzeichen auftrennen
                string[] spl = ((search)).Split(' ');

                //group to combine all filter
                EcmClientFilterGroup searchRootGroup = new EcmClientFilterGroup(Context)
                {
                    type = "AND"
                };

                if (spl.Length > 0)
                {
                    //jedes splitted wort durchlaufen
                    foreach (string word in spl)
                    {
                        // One OR group per word, so a match in any single field is enough for that
                        // word.
                        EcmClientFilterGroup searchGroup = new EcmClientFilterGroup(Context)
                        {
                            type = "OR"
                        };

                        //Filter auf mask suchfelder durchführen
                        foreach (var field in searchFields.Where(field => field.type != DataType.BOOLEAN.ToString()))
                        {
                            // value1 holds the raw word, with no wildcards added here.
                            EcmClientFilter filter = new EcmClientFilter(Context)
                            {
                                compareType = "ILIKE",
                                structureFilter = false,
                                fieldId = field.remoteId,
                                value1 = word
                            };

                            searchGroup.Filters.Add(filter);
                        }

                        //als groups zum super filter hinzu fuegen
                        searchRootGroup.Groups.Add(searchGroup);
                    }
                }
                return searchRootGroup;
            }
            else
            {
                // A null search yields an empty AND group rather than null.
                return new EcmClientFilterGroup(Context)
                {
                    type = "AND",
                };
            }
        }

        /// <summary>
        /// Converts each mask filter into a group (a null mask filter becomes a null entry) and
        /// then delegates to the group overload, which drops nulls.
        /// </summary>
        public static EcmClientFilterGroup And(params EcmClientMaskFilter[] filter)
        {
            var groups = new EcmClientFilterGroup[filter.Length];
            for (int i = 0; i < filter.Length; i++)
            {
                groups[i] = FromClientMaskFilter(filter[i]);
            }
            return And(groups);
        }


        /// <summary>
        /// Converts each mask filter like the And overload, then delegates to the group Or, which
        /// adds every entry exactly as given.
        /// </summary>
        public static EcmClientFilterGroup Or(params EcmClientMaskFilter[] filter)
        {
            var groups = new EcmClientFilterGroup[filter.Length];
            for (int i = 0; i < filter.Length; i++)
            {
                groups[i] = FromClientMaskFilter(filter[i]);
            }
            return Or(groups);
        }

        /// <summary>
        /// Returns null for an empty array or when all entries are null; otherwise the context is
        /// taken from the groups and only non-null groups become children of the new AND group.
        /// </summary>
        public static EcmClientFilterGroup And(params EcmClientFilterGroup[] groups)
        {
            if (groups.Length == 0)
            {
                return null;
            }
            if (groups.All(g => g == null))
            {
                return null;
            }

            EcmClientFilterGroup filterGroup = new EcmClientFilterGroup(EcmContext.FindContext(groups));
            filterGroup.type = "AND";
            foreach (var g in groups)
            {
                if (g != null)
                {
                    filterGroup.Groups.Add(g);
                }
            }
            return filterGroup;

        }

        /// <summary>
        /// Returns null only for an empty array; every entry, null included, is added as a child of
        /// the OR group.
        /// </summary>
        public static EcmClientFilterGroup Or(params EcmClientFilterGroup[] groups)
        {
            if(groups.Length == 0)
            {
                return null;
            }
            EcmClientFilterGroup filterGroup = new EcmClientFilterGroup(EcmContext.FindContext(groups));
            filterGroup.type = "OR";
            foreach (var g in groups)
            {
                filterGroup.Groups.Add(g);
            }
            return filterGroup;
        }



        /// <summary>
        /// Builds three levels: an OR root over the distinct filterGroup values, under each an AND
        /// over the distinct field ids, and under each field a group with an OR part for
        /// IsOrCompareType types and an AND part for the rest. Example: field 5 with EQUAL x and
        /// EQUAL y in filterGroup 0 gives OR( AND( ( OR(5=x, 5=y) ) ) ), so either value matches.
        /// </summary>
        public static EcmClientFilterGroup FromClientMaskFilter(EcmClientMaskFilter ecmClientMaskFilter)
        {
            if (ecmClientMaskFilter == null)
            {
                return null;
            }

            // A null mask filter has already returned null, so its Context is available here.
            EcmClientFilterGroup rootGroup = new EcmClientFilterGroup(ecmClientMaskFilter.Context)
            {
                type = "OR"
            };

            foreach (var g in ecmClientMaskFilter.FilterValues.GroupBy(v => v.filterGroup))
            {
                EcmClientFilterGroup fieldGroup = new EcmClientFilterGroup(ecmClientMaskFilter.Context)
                {
                    type = "AND"
                };
                foreach (var f in g.GroupBy(v=>v.ecmFieldId))
                {
                    // The type of this per-field wrapper is left unset here; it holds at most two
                    // children, one per result of IsOrCompareType.
                    EcmClientFilterGroup dataFilter = new EcmClientFilterGroup(ecmClientMaskFilter.Context);
                    dataFilter.Groups.AddRange(f.GroupBy(v => IsOrCompareType(v.compareType)).Select(compareGroup =>
                    {
                        EcmClientFilterGroup typeGroup = new EcmClientFilterGroup(ecmClientMaskFilter.Context)
                        {
                            type = compareGroup.Key ? "OR" : "AND"
                        };
                        // Each mask filter value becomes one leaf filter through
                        // EcmClientFilter.FromClientMaskFilterValues.
                        typeGroup.Filters.AddRange(compareGroup.Select(v => EcmClientFilter.FromClientMaskFilterValues(ecmClientMaskFilter.Context, v)));
                        return typeGroup;
                    }
                    ));

                   
                    fieldGroup.Groups.Add(dataFilter);
                }
                rootGroup.Groups.Add(fieldGroup);
            }
           
            return rootGroup;
        }

        /// <summary>
        /// Compare types listed here are treated as alternatives for the same field and ORed; any
        /// other string, including null, falls into the AND part.
        /// </summary>
        internal static bool IsOrCompareType(string type)
        {
            return type == "EQUAL" || type == "LIKE" || type == "ILIKE" || type == "ISNULL" || type == "BETWEEN" || type == "IN" || type == "CONTAINS" || type == "STARTSWITH" || type == "ENDSWITH";
        }

        /// <summary>
        /// Each key/operator/value triple becomes a filter through CreateFieldEquals, using the
        /// operator's enum name as the compare type, and all filters are ANDed; an empty list
        /// returns null.
        /// </summary>
        public static EcmClientFilterGroup CreateFieldsEqual(EcmIndexDefinition index, IList<CommandKeyOperatorValue> kovL)
        {
            if (kovL.Count == 0)
            {
                return null;
            }

            EcmClientFilterGroup andGroup = new EcmClientFilterGroup(index.Context)
            {
                type = "AND"
            };

            foreach (CommandKeyOperatorValue oper in kovL)
            {
                EcmFieldDefinition field = index.Fields.Find(f => f.name == oper.Key);
                // Enum.GetName returns null when the operator value is not a defined OPERATOR
                // member, and that null is passed on as the compare type.
                EcmClientFilter filter = EcmClientFilter.CreateFieldEquals(index, oper.Key, oper.Value, Enum.GetName(typeof(SelriVex.Tools.Commands.OPERATOR), oper.Operator));
                andGroup.Filters.Add(filter);                            
            }
            return andGroup;
        }

        /// <summary>
        /// Each dictionary pair becomes an EQUAL filter on the named field and all of them are
        /// ANDed; an empty dictionary returns null.
        /// </summary>
        public static EcmClientFilterGroup CreateFieldsEqual(EcmIndexDefinition index, IDictionary<string, string> fieldData)
        {
            if(fieldData.Count == 0)
            {
                return null;
            }

            EcmClientFilterGroup andGroup = new EcmClientFilterGroup(index.Context)
            {
                type = "AND"
            };

            andGroup.Filters.AddRange(fieldData.Select(p => EcmClientFilter.CreateFieldEquals(index, p.Key, p.Value, "EQUAL")));

            return andGroup;
        }

        /// <summary>
        /// Wraps the given filters unchanged in an AND group; unlike the other overloads there is
        /// no empty check, so an empty list gives an empty AND group.
        /// </summary>
        public static EcmClientFilterGroup CreateFieldsEqual(EcmContext context, List<EcmClientFilter> filter)
        {
            EcmClientFilterGroup andGroup = new EcmClientFilterGroup(context)
            {
                type = "AND"
            };
            andGroup.Filters.AddRange(filter);
            return andGroup;
        }
        /// <summary>
        /// Returns null for an empty list; otherwise constraints are bucketed by filterGroup, each
        /// bucket becomes an AND group, and the buckets are ORed under the root.
        /// </summary>
        public static EcmClientFilterGroup FromEmbeddedMaskConstraints(List<EcmEmbeddedClientMaskConstraint> ecmEmbeddedClientMaskConstraints, IFieldDataProvider data)
        {
           if(ecmEmbeddedClientMaskConstraints.Count == 0)
            {
                return null;
            }
            EcmContext context = EcmContext.FindContext(ecmEmbeddedClientMaskConstraints);

            EcmClientFilterGroup rootGroup = new EcmClientFilterGroup(context)
            {
                type = "OR"
            };

            // Weil unde und oders nicht mixebel sind
            Dictionary<int, List<EcmEmbeddedClientMaskConstraint>> constraintsGroups = new Dictionary<int, List<EcmEmbeddedClientMaskConstraint>>();

            // Collects constraints with the same filterGroup number into one list, creating the
            // list the first time a number appears.
            foreach (EcmEmbeddedClientMaskConstraint constraint in ecmEmbeddedClientMaskConstraints)
            {
                if (!constraintsGroups.ContainsKey(constraint.filterGroup))
                {
                    constraintsGroups.Add(constraint.filterGroup, new List<EcmEmbeddedClientMaskConstraint>());
                }
                constraintsGroups[constraint.filterGroup].Add(constraint);
            }
            foreach (var filter in constraintsGroups)
            {
                EcmClientFilterGroup group = new EcmClientFilterGroup(context)
                {
                    type = "AND"
                };
                foreach (var constraint in filter.Value)
                {

                    // The conversion may return null, and such constraints are skipped.
                    EcmClientFilter ecmClientMaskFilter = EcmClientFilter.FromEmbeddedMaskConstraint(context, constraint, data);
                    if (ecmClientMaskFilter != null)
                    {
                        // A filter with an empty value1 is kept only if the constraint has
                        // filterEmpty set. Example: a constraint whose source field is still empty
                        // and whose filterEmpty is false adds nothing, so it does not restrict the
                        // result.
                        if (constraint.filterEmpty || !string.IsNullOrEmpty(ecmClientMaskFilter.value1))
                        {
                            group.Filters.Add(ecmClientMaskFilter);
                        }
                    }
                }
                // A bucket is added even when all its filters were dropped, leaving an empty AND
                // group under the root.
                rootGroup.Groups.Add(group);
            }
          
            return rootGroup;
        }
        
        /// <summary>
        /// Erstelle eine EcmClientFilterGroup anhand der Constraints einer Maskenfelddefinition und Felddefinition und verfüge die Platzhalter.
        /// </summary>
        /// <param name="clientMaskField"></param>
        /// <param name="data"></param>
        /// <param name="placeholderContext"></param>
        public static EcmClientFilterGroup FromFieldConstraints(EcmClientMaskField clientMaskField, IFieldDataProvider data, IPlaceholderContext placeholderContext)
        {
            // When both the mask field and its field definition have constraints, the two trees
            // are ANDed; otherwise whichever list is non-empty is used alone; with neither, null
            // is returned.
            EcmClientFilterGroup combined = null;

            if(clientMaskField.FieldConstraints.Count > 0 && clientMaskField.EcmField.Constraints.Count > 0)
            {
                combined = And(FromClientMaskFieldConstraints(clientMaskField.FieldConstraints, data), FromFieldDefinitionConstraints(clientMaskField.EcmField.Constraints, data));
            }

            if(combined == null && clientMaskField.FieldConstraints.Count > 0)
            {
                combined = FromClientMaskFieldConstraints(clientMaskField.FieldConstraints, data);
            }

            if (combined == null && clientMaskField.EcmField.Constraints.Count > 0)
            {
                combined = FromFieldDefinitionConstraints(clientMaskField.EcmField.Constraints, data);
            }

            if(combined == null)
            {
                return null;
            }

            // Placeholders are resolved over the whole combined tree, and SolveDeep's result is
            // returned in place of combined.
            if(placeholderContext != null)
            {
                return PlaceholderSolver.SolveDeep(combined, placeholderContext);
            }

            return combined;
        }

        /// <summary>
        /// The context comes from data if present, otherwise from the constraints; if neither
        /// yields one, InvalidContextException is thrown before any group is built.
        /// </summary>
        public static EcmClientFilterGroup FromClientMaskFieldConstraints(List<EcmClientMaskFieldConstraint> constraints, IFieldDataProvider data)
        {
            EcmContext context = data?.Context;
            if (context == null && constraints != null && constraints.Count > 0)
            {
                context = EcmContext.FindContext(constraints);
            }
            if (context == null)
            {
                throw new InvalidContextException("Context kann nicht gefunden werden. constraints = " + constraints + " data = " + data);
            }
            EcmClientFilterGroup rootGroup = new EcmClientFilterGroup(context)
            {
                type = "OR"
            };

            Dictionary<int, List<EcmClientMaskFieldConstraint>> constraintsGroups = new Dictionary<int, List<EcmClientMaskFieldConstraint>>();

            foreach (EcmClientMaskFieldConstraint constraint in constraints)
            {
                // Constraints with a negative remoteId are left out entirely, so they never form a
                // bucket.
                if (constraint.remoteId >= 0)
                {
                    if(!constraintsGroups.ContainsKey(constraint.filterGroup))
                    {
                        constraintsGroups.Add(constraint.filterGroup, new List<EcmClientMaskFieldConstraint>());
                    }
                    constraintsGroups[constraint.filterGroup].Add(constraint);
                }
            }
            foreach (var constraintGroup in constraintsGroups)
            {
                EcmClientFilterGroup group = new EcmClientFilterGroup(context)
                {
                    type = "AND"
                };
                // Same keep rule as the other builders: a filter must be non-null and have either
                // filterEmpty set or a non-empty value1.
                foreach (var constraint in constraintGroup.Value)
                {

                    EcmClientFilter ecmClientMaskFilter = EcmClientFilter.FromClientMaskFieldConstraint(context, constraint, data);
                    if (ecmClientMaskFilter != null)
                    {
                        if (constraint.filterEmpty || !string.IsNullOrEmpty(ecmClientMaskFilter.value1))
                        {
                            group.Filters.Add(ecmClientMaskFilter);
                        }
                    }
                }
                rootGroup.Groups.Add(group);
            }

            return rootGroup;
        }

        /// <summary>
        /// Same bucket-by-filterGroup shape, but the context comes only from data and an empty data
        /// source changes the filterEmpty rule below.
        /// </summary>
        public static EcmClientFilterGroup FromFieldDefinitionConstraints(List<EcmFieldDefinitionConstraint> constraints, IFieldDataProvider data)
        {
            EcmContext context = data?.Context;

            EcmClientFilterGroup rootGroup = new EcmClientFilterGroup(context)
            {
                type = "OR"
            };

            Dictionary<int, List<EcmFieldDefinitionConstraint>> constraintsGroups = new Dictionary<int, List<EcmFieldDefinitionConstraint>>();

            // IFindDataReferenceParameter checks for null data during DataPlug deserialization. 
            bool nullData = data.Count() == 0;

            // Unlike FromClientMaskFieldConstraints, there is no remoteId check, so every
            // constraint is bucketed.
            foreach (EcmFieldDefinitionConstraint constraint in constraints)
            {
                if (!constraintsGroups.ContainsKey(constraint.filterGroup))
                {
                    constraintsGroups.Add(constraint.filterGroup, new List<EcmFieldDefinitionConstraint>());
                }
                constraintsGroups[constraint.filterGroup].Add(constraint);
            }
            foreach (var constraintGroup in constraintsGroups)
            {
                EcmClientFilterGroup group = new EcmClientFilterGroup(context)
                {
                    type = "AND"
                };
                foreach (var constraint in constraintGroup.Value)
                {

                    // Each constraint is resolved against data by
                    // EcmClientFilter.FromFieldDefinitionConstraint; a null result is skipped.
                    EcmClientFilter ecmClientMaskFilter = EcmClientFilter.FromFieldDefinitionConstraint(context, constraint, data);
                    if (ecmClientMaskFilter != null)
                    {
                        // If there is no datasource during the client side deserialization, do not filter for empty values
                        if ((constraint.filterEmpty && !nullData) || !string.IsNullOrEmpty(ecmClientMaskFilter.value1))
                        {
                            group.Filters.Add(ecmClientMaskFilter);
                        }
                    }
                }
                rootGroup.Groups.Add(group);
            }

            return rootGroup;
        }

        /// <summary>
        /// The context is taken from the constraints themselves rather than from data, then the
        /// same OR-of-AND-buckets tree is built.
        /// </summary>
        public static EcmClientFilterGroup FromRuleActionConstraints(List<EcmClientMaskRuleActionConstraint> constraints, IFieldDataProvider data)
        {
            EcmContext context = EcmContext.FindContext(constraints);


            EcmClientFilterGroup rootGroup = new EcmClientFilterGroup(context)
            {
                type = "OR"
            };

            Dictionary<int,List<EcmClientMaskRuleActionConstraint>> constraintsGroups = new Dictionary<int, List<EcmClientMaskRuleActionConstraint>>();

            foreach(EcmClientMaskRuleActionConstraint constraint in constraints)
            {
                if(!constraintsGroups.ContainsKey(constraint.filterGroup))
                {
                    constraintsGroups.Add(constraint.filterGroup, new List<EcmClientMaskRuleActionConstraint>());
                }
                constraintsGroups[constraint.filterGroup].Add(constraint);
            }
            foreach(var constraintGroup  in constraintsGroups)
            {
                EcmClientFilterGroup group = new EcmClientFilterGroup(context)
                {
                    type = "AND"
                };
                foreach (var constraint in constraintGroup.Value)
                {

                    // Each rule action constraint is turned into a filter by
                    // EcmClientFilter.FromRuleActionConstraint, reading its values from data.
                    EcmClientFilter ecmClientMaskFilter = EcmClientFilter.FromRuleActionConstraint(context, constraint, data);
                    if (ecmClientMaskFilter != null)
                    {
                        if (constraint.filterEmpty || !string.IsNullOrEmpty(ecmClientMaskFilter.value1))
                        {
                            group.Filters.Add(ecmClientMaskFilter);
                        }
                    }
                }
                rootGroup.Groups.Add(group);
            }
            
            return rootGroup;
        }

        
        /// <summary>
        /// Combines the field's constraint tree with a required ISNOTNULL filter on the lookup
        /// field, then resolves placeholders once over the result.
        /// </summary>
        public static EcmClientFilterGroup GetLookupFilterGroup(IFieldDataProvider data, EcmClientMaskField field, IPlaceholderContext placeholderContext)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            if (field == null)
            {
                throw new ArgumentNullException(nameof(field));
            }

            // Placeholders are not resolved inside FromFieldConstraints here (null is passed)
            // because the resolution below covers the whole tree; if that call returns null, And
            // drops it and only the ISNOTNULL group remains.
            var group = EcmClientFilterGroup.And(FromFieldConstraints(field, data, null), new EcmClientFilterGroup(field.Context)
            {
                type = "AND",
                Filters =
                    {
                        new EcmClientFilter(field.Context)
                        {
                            // Requires the lookup field to have a value, so entries without one
                            // are excluded from the lookup.
                            fieldId = field.EcmField.lookupFieldId,
                            compareType = "ISNOTNULL"
                        }
                    }
            });

            if(placeholderContext != null)
            {
                return PlaceholderSolver.SolveDeep(group, placeholderContext);
            }
            return group;
        }
        /// <summary>
        /// Funktion liefert alle FilterValue die vom typ "Equal" sind
        /// </summary>
        public Dictionary<string, object> GetEqualValues(Dictionary<string, object> input = null)
        {
            // The same dictionary is passed down through the recursion, so one call gathers values
            // from the whole tree.
            if(input == null)
            {
                input = new Dictionary<string, object>();
            }
            //aktuelle Gruppe durchlaufen
            foreach (EcmClientFilter filter in Filters)
            {
                // Only EQUAL filters count, keyed by the field name found from the filter's remote
                // id, and the combinator is ignored. Example: field X = 1 here and X = 2 in a
                // child group leaves X mapped to 2, because children are visited after this
                // group's filters and a later write replaces an earlier one.
                if (filter.compareType == "EQUAL")
                {
                    var name = EcmFieldDefinition.QueryByRemoteId(
                        Context,
                        filter.fieldId
                    ).name;
                    input[name] = filter.value1;
                }
            }

            //Gruppe in der gruppe durchlaufen
            return Groups.Aggregate(input, (tmp, filtergoup) => filtergoup.GetEqualValues(tmp));
        }

        /// <summary>
        /// Renders the tree as text: own filters joined by " type ", then non-null child groups
        /// each wrapped as " (child) " and joined by type. Example: AND with filters f1, f2 and one
        /// child g gives "f1 AND f2AND (g) ", and two children alone give " (g1) AND (g2) ".
        /// </summary>
        public override string ToString()
        {
            StringBuilder filterFlat = new StringBuilder();

            string currentLayerLog = string.Empty;
            try
            {
                bool first = true;
                foreach (var f in Filters)
                {
                    if (!first)
                    {
                        filterFlat.Append(" " + type + " ");
                    }
                    filterFlat.Append(f.ToString());
                    first = false;
                }
                // The filter text is saved before the builder is cleared, so the same builder can
                // be reused for the child groups.
                currentLayerLog = filterFlat.ToString();
                filterFlat.Clear();

                first = true;
                foreach (var childgroup in Groups)
                {
                    if (childgroup == null)
                    {
                        continue;
                    }
                    if (!first)
                    {
                        filterFlat.Append(type);
                    }
                    filterFlat.Append(" (" + childgroup.ToString() + ") ");
                    first = false;
                }
            }
            catch (Exception)
            {
            }

            // The combinator is inserted only when both the filter text and the child text are
            // non-empty; if an exception stopped the walk early, whatever text was built up to
            // that point is returned.
            string childgroupsLog = filterFlat.ToString();
            return currentLayerLog + ((!string.IsNullOrEmpty(currentLayerLog) && !string.IsNullOrEmpty(childgroupsLog)) ? type : "") + childgroupsLog;
        }
    }
}
