-- 090_procedures.sql: stored procedures the code calls.
-- InsertConfig @parametro, @valorparametro, @empresa_id (007_CTributariaService: EXEC InsertConfig @p, @v, @e)
-- adds the config row (parameter name, value, company id) only when that company has no row
-- for that parameter yet; an existing row keeps its value (the caller updates it afterwards).

CREATE PROCEDURE InsertConfig
    @parametro varchar(100),
    @valorparametro varchar(max),
    @empresa_id int
AS
BEGIN
    IF NOT EXISTS (SELECT 1 FROM config WHERE parametro = @parametro AND empresa_id = @empresa_id)
        INSERT INTO config (parametro, valorparametro, empresa_id) VALUES (@parametro, @valorparametro, @empresa_id)
END
GO
