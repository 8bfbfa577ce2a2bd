-- Stands in for the parts of Microsoft SQL Server that PostgreSQL lacks, for the T-SQL that
-- stubs/TSqlProvider.cs passes on: the dbo schema, SQL Server's built-in functions and a
-- text + text concatenation operator. Safe to run again (CREATE OR REPLACE / IF NOT EXISTS).

CREATE SCHEMA IF NOT EXISTS dbo;

-- getdate(): local time without time zone, fixed for the statement like SQL Server's.
CREATE OR REPLACE FUNCTION public.getdate() RETURNS timestamp
LANGUAGE sql STABLE AS $$ SELECT statement_timestamp()::timestamp $$;

-- isnull(a, b): anycompatible lets isnull(numericcol, 0), isnull(intcol, 0), isnull(textcol, '') resolve.
CREATE OR REPLACE FUNCTION public.isnull(anycompatible, anycompatible) RETURNS anycompatible
LANGUAGE sql IMMUTABLE AS $$ SELECT coalesce($1, $2) $$;

-- len(s): length without trailing spaces.
CREATE OR REPLACE FUNCTION public.len(text) RETURNS int
LANGUAGE sql IMMUTABLE AS $$ SELECT length(rtrim($1, ' ')) $$;

-- charindex(find, s [, start]): 1-based position, 0 when absent.
CREATE OR REPLACE FUNCTION public.charindex(text, text) RETURNS int
LANGUAGE sql IMMUTABLE AS $$ SELECT strpos($2, $1) $$;

CREATE OR REPLACE FUNCTION public.charindex(text, text, int) RETURNS int
LANGUAGE sql IMMUTABLE AS $$
  SELECT CASE WHEN strpos(substr($2, greatest($3, 1)), $1) = 0 THEN 0
              ELSE strpos(substr($2, greatest($3, 1)), $1) + greatest($3, 1) - 1 END $$;

CREATE OR REPLACE FUNCTION public.newid() RETURNS uuid
LANGUAGE sql VOLATILE AS $$ SELECT gen_random_uuid() $$;

-- Units as the translation writes them ('day', 'hour', ...) or SQL Server's abbreviations.
CREATE OR REPLACE FUNCTION public.tsql_unit(text) RETURNS text
LANGUAGE sql IMMUTABLE AS $$
  SELECT CASE lower($1)
    WHEN 'yy' THEN 'year' WHEN 'yyyy' THEN 'year' WHEN 'qq' THEN 'quarter' WHEN 'q' THEN 'quarter'
    WHEN 'mm' THEN 'month' WHEN 'm' THEN 'month' WHEN 'dy' THEN 'dayofyear' WHEN 'y' THEN 'dayofyear'
    WHEN 'dd' THEN 'day' WHEN 'd' THEN 'day' WHEN 'wk' THEN 'week' WHEN 'ww' THEN 'week'
    WHEN 'dw' THEN 'weekday' WHEN 'w' THEN 'weekday' WHEN 'hh' THEN 'hour' WHEN 'mi' THEN 'minute'
    WHEN 'n' THEN 'minute' WHEN 'ss' THEN 'second' WHEN 's' THEN 'second' WHEN 'ms' THEN 'millisecond'
    ELSE lower($1) END $$;

-- datediff(unit, a, b): the number of unit boundaries crossed from a to b, as SQL Server counts.
CREATE OR REPLACE FUNCTION public.datediff(text, timestamp, timestamp) RETURNS int
LANGUAGE sql IMMUTABLE AS $$
  SELECT (CASE public.tsql_unit($1)
    WHEN 'year' THEN extract(year FROM $3) - extract(year FROM $2)
    WHEN 'quarter' THEN (extract(year FROM $3) * 4 + extract(quarter FROM $3)) - (extract(year FROM $2) * 4 + extract(quarter FROM $2))
    WHEN 'month' THEN (extract(year FROM $3) * 12 + extract(month FROM $3)) - (extract(year FROM $2) * 12 + extract(month FROM $2))
    WHEN 'week' THEN ((($3::date - extract(dow FROM $3)::int) - ($2::date - extract(dow FROM $2)::int)) / 7)
    WHEN 'hour' THEN extract(epoch FROM date_trunc('hour', $3) - date_trunc('hour', $2)) / 3600
    WHEN 'minute' THEN extract(epoch FROM date_trunc('minute', $3) - date_trunc('minute', $2)) / 60
    WHEN 'second' THEN extract(epoch FROM date_trunc('second', $3) - date_trunc('second', $2))
    WHEN 'millisecond' THEN extract(epoch FROM date_trunc('milliseconds', $3) - date_trunc('milliseconds', $2)) * 1000
    ELSE $3::date - $2::date END)::int $$;

-- dateadd(unit, n, d); n is truncated to a whole number like SQL Server does.
CREATE OR REPLACE FUNCTION public.dateadd(text, numeric, timestamp) RETURNS timestamp
LANGUAGE sql IMMUTABLE AS $$
  SELECT $3 + trunc($2)::int * (CASE public.tsql_unit($1)
    WHEN 'year' THEN interval '1 year' WHEN 'quarter' THEN interval '3 months' WHEN 'month' THEN interval '1 month'
    WHEN 'week' THEN interval '7 days' WHEN 'hour' THEN interval '1 hour' WHEN 'minute' THEN interval '1 minute'
    WHEN 'second' THEN interval '1 second' WHEN 'millisecond' THEN interval '1 millisecond'
    ELSE interval '1 day' END) $$;

-- datepart(unit, d); weekday 1 = Sunday, week 1 = the week holding 1 January (weeks start on Sunday).
CREATE OR REPLACE FUNCTION public.datepart(text, timestamp) RETURNS int
LANGUAGE sql IMMUTABLE AS $$
  SELECT (CASE public.tsql_unit($1)
    WHEN 'year' THEN extract(year FROM $2) WHEN 'quarter' THEN extract(quarter FROM $2)
    WHEN 'month' THEN extract(month FROM $2) WHEN 'dayofyear' THEN extract(doy FROM $2)
    WHEN 'day' THEN extract(day FROM $2) WHEN 'weekday' THEN extract(dow FROM $2) + 1
    WHEN 'week' THEN floor((extract(doy FROM $2) - 1 + extract(dow FROM date_trunc('year', $2))) / 7) + 1
    WHEN 'hour' THEN extract(hour FROM $2) WHEN 'minute' THEN extract(minute FROM $2)
    WHEN 'second' THEN floor(extract(second FROM $2))
    WHEN 'millisecond' THEN floor(extract(milliseconds FROM $2))::int % 1000
    END)::int $$;

-- text + text is concatenation (NULL + 'a' is NULL, as in SQL Server); varchar and literals reach it by implicit casts.
CREATE OR REPLACE FUNCTION public.tsql_concat(text, text) RETURNS text
LANGUAGE sql IMMUTABLE AS $$ SELECT $1 || $2 $$;

DO $$
BEGIN
  IF NOT EXISTS (SELECT 1 FROM pg_operator WHERE oprname = '+' AND oprleft = 'text'::regtype AND oprright = 'text'::regtype) THEN
    CREATE OPERATOR public.+ (LEFTARG = text, RIGHTARG = text, FUNCTION = public.tsql_concat);
  END IF;
END $$;

-- SQL Server's catalog views sys.tables and sys.columns (object_id, name), over the tables of the dbo
-- schema; names read as PostgreSQL keeps them (lower case), columns in their order.
CREATE SCHEMA IF NOT EXISTS sys;
CREATE OR REPLACE VIEW sys.tables AS
  SELECT c.oid::int AS object_id, c.relname::varchar AS name FROM pg_class c
  JOIN pg_namespace n ON n.oid = c.relnamespace WHERE n.nspname = 'dbo' AND c.relkind = 'r';
CREATE OR REPLACE VIEW sys.columns AS
  SELECT a.attrelid::int AS object_id, a.attname::varchar AS name, a.attnum::int AS column_id FROM pg_attribute a
  WHERE a.attnum > 0 AND NOT a.attisdropped ORDER BY a.attrelid, a.attnum;
