-- Stand-in for the Oracle / SQL Server built-ins that the module's SQL uses, defined on PostgreSQL.
create view dual as select localtimestamp as sysdate;
create function nvl(a anycompatible, b anycompatible) returns anycompatible language sql as 'select coalesce(a, b)';
create function isnull(a anycompatible, b anycompatible) returns anycompatible language sql as 'select coalesce(a, b)';
